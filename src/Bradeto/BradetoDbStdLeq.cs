using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	/// <summary>
	/// Catalog of equal-leg angles. It fills BradetoProfileLeq rows from native profile records tagged
	/// kSeries5_LEQ.
	/// </summary>
	internal class BradetoDbStdLeq : BradetoDbStdBaseNoRope
	{
		public BradetoDbStdLeq()
		{
			// The flag is set only after the assignment succeeds. If the assignment throws, the
			// finally block disposes the base before the exception propagates.
			bool constructed = false;
			try
			{
				Notes.eProfType = BradetoProfEnum.kSeries5_LEQ;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		protected override BradetoProfileStdBase CreateNewProf()
		{
			return new BradetoProfileLeq();
		}

		protected override void CreateNewProfContainer()
		{
			this.m_Profs = new SortableBindingList<BradetoProfileLeq>(this.bAllowEdit.Ref);
		}

		/// <summary>
		/// GC.KeepAlive keeps this instance reachable until after the type handle is read.
		/// </summary>
		protected override Type GetProfType()
		{
			Type typeFromHandle = typeof(BradetoProfileLeq);
			GC.KeepAlive(this);
			return typeFromHandle;
		}

		protected override int GetPicIdb()
		{
			return 338;
		}

		/// <summary>
		/// Offsets are byte positions in the native record and must match its layout. Each field is
		/// read as a 4-byte float, except AstmGrp, which is a 2-byte short.
		/// </summary>
		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			// The cast throws InvalidCastException if the caller passes a profile of another type.
			BradetoProfileLeq bradetoProfileLeq = (BradetoProfileLeq)To;
			byte* data = (byte*)From;
			double num = Module1.eym(*(float*)(data + 16));
			// Dimensions are scaled by cm, areas by cm2, moduli by cm3, inertias by cm4, warping
			// by cm6, and weight by kNcm.
			bradetoProfileLeq.Bf = BradetoDbStdBase.cm * num;
			double num2 = Module1.eym(*(float*)(data + 20));
			bradetoProfileLeq.Tf = BradetoDbStdBase.cm * num2;
			double num3 = Module1.eym(*(float*)(data + 44));
			bradetoProfileLeq.R = BradetoDbStdBase.cm * num3;
			double num4 = Module1.eym(*(float*)(data + 48));
			bradetoProfileLeq.Rbf = BradetoDbStdBase.cm * num4;
			double num5 = Module1.eym(*(float*)data);
			bradetoProfileLeq.Wt = BradetoDbStdBase.kNcm * num5;
			double num6 = Module1.eym(*(float*)(data + 68));
			bradetoProfileLeq.A = BradetoDbStdBase.cm2 * num6;
			double num7 = Module1.eym(*(float*)(data + 72));
			bradetoProfileLeq.I = BradetoDbStdBase.cm4 * num7;
			double num8 = Module1.eym(*(float*)(data + 124));
			bradetoProfileLeq.Iv = BradetoDbStdBase.cm4 * num8;
			double num9 = Module1.eym(*(float*)(data + 128));
			bradetoProfileLeq.J = BradetoDbStdBase.cm4 * num9;
			double num10 = Module1.eym(*(float*)(data + 88));
			bradetoProfileLeq.S = BradetoDbStdBase.cm3 * num10;
			double num11 = Module1.eym(*(float*)(data + 100));
			bradetoProfileLeq.Snp = BradetoDbStdBase.cm3 * num11;
			double num12 = Module1.eym(*(float*)(data + 104));
			bradetoProfileLeq.Z = BradetoDbStdBase.cm3 * num12;
			double num13 = Module1.eym(*(float*)(data + 4));
			bradetoProfileLeq.Per = BradetoDbStdBase.cm * num13;
			double num14 = Module1.eym(*(float*)(data + 80));
			bradetoProfileLeq.Zo = BradetoDbStdBase.cm * num14;
			// The group value is copied as a raw short with no eym call or unit factor.
			bradetoProfileLeq.AstmGrp = *(short*)(data + 148);
			double num15 = Module1.eym(*(float*)(data + 132));
			bradetoProfileLeq.Xt = BradetoDbStdBase.cm * num15;
			double num16 = Module1.eym(*(float*)(data + 140));
			bradetoProfileLeq.Cw = BradetoDbStdBase.cm6 * num16;
			// The two floats are added, narrowed back to float, and only then passed through eym
			// and scaled. For example, 2.5 + 1.0 = 3.5 before the cm factor is applied.
			double num17 = Module1.eym((float)((double)(*(float*)(data + 120)) + (double)(*(float*)(data + 80))));
			bradetoProfileLeq.e = BradetoDbStdBase.cm * num17;
			double num18 = Module1.eym(*(float*)(data + 180));
			bradetoProfileLeq.Au = BradetoDbStdBase.cm2 * num18;
			double num19 = Module1.eym(*(float*)(data + 184));
			bradetoProfileLeq.Av = BradetoDbStdBase.cm2 * num19;
			// Keeps this instance reachable until every field has been read from the native
			// record.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 5;
		}
	}
}
