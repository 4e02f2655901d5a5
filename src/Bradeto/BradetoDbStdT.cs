using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	/// <summary>
	/// Catalog of tees. It fills BradetoProfileT rows from native records tagged kSeries8_T.
	/// </summary>
	internal class BradetoDbStdT : BradetoDbStdBaseNoRope
	{
		public BradetoDbStdT()
		{
			// If the assignment throws, the base is disposed before the exception propagates.
			bool constructed = false;
			try
			{
				Notes.eProfType = BradetoProfEnum.kSeries8_T;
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
			return new BradetoProfileT();
		}

		protected override void CreateNewProfContainer()
		{
			this.m_Profs = new SortableBindingList<BradetoProfileT>(this.bAllowEdit.Ref);
		}

		protected override Type GetProfType()
		{
			Type typeFromHandle = typeof(BradetoProfileT);
			GC.KeepAlive(this);
			return typeFromHandle;
		}

		protected override int GetPicIdb()
		{
			return 341;
		}

		/// <summary>
		/// Byte offsets must match the native record layout. Bf and Tf come from offsets 12 and 28
		/// here, not the 16 and 20 used by the angles.
		/// </summary>
		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			BradetoProfileT bradetoProfileT = (BradetoProfileT)To;
			byte* data = (byte*)From;
			double num = Module1.eym(*(float*)(data + 8));
			bradetoProfileT.H = BradetoDbStdBase.cm * num;
			double num2 = Module1.eym(*(float*)(data + 24));
			bradetoProfileT.Tw = BradetoDbStdBase.cm * num2;
			double num3 = Module1.eym(*(float*)(data + 12));
			bradetoProfileT.Bf = BradetoDbStdBase.cm * num3;
			double num4 = Module1.eym(*(float*)(data + 28));
			bradetoProfileT.Tf = BradetoDbStdBase.cm * num4;
			double num5 = Module1.eym(*(float*)(data + 44));
			bradetoProfileT.R = BradetoDbStdBase.cm * num5;
			double num6 = Module1.eym(*(float*)(data + 48));
			bradetoProfileT.Rbf = BradetoDbStdBase.cm * num6;
			double num7 = Module1.eym(*(float*)(data + 176));
			bradetoProfileT.Rtw = BradetoDbStdBase.cm * num7;
			double num8 = Module1.eym(*(float*)data);
			bradetoProfileT.Wt = BradetoDbStdBase.kNcm * num8;
			double num9 = Module1.eym(*(float*)(data + 68));
			bradetoProfileT.A = BradetoDbStdBase.cm2 * num9;
			// The float at offset 56 also feeds the e difference below.
			double num10 = Module1.eym(*(float*)(data + 56));
			bradetoProfileT.Yo = BradetoDbStdBase.cm * num10;
			double num11 = Module1.eym(*(float*)(data + 72));
			bradetoProfileT.Ix = BradetoDbStdBase.cm4 * num11;
			double num12 = Module1.eym(*(float*)(data + 76));
			bradetoProfileT.Iy = BradetoDbStdBase.cm4 * num12;
			double num13 = Module1.eym(*(float*)(data + 128));
			bradetoProfileT.J = BradetoDbStdBase.cm4 * num13;
			double num14 = Module1.eym(*(float*)(data + 88));
			bradetoProfileT.S = BradetoDbStdBase.cm3 * num14;
			double num15 = Module1.eym(*(float*)(data + 92));
			bradetoProfileT.Sy = BradetoDbStdBase.cm3 * num15;
			double num16 = Module1.eym(*(float*)(data + 96));
			bradetoProfileT.Svp = BradetoDbStdBase.cm3 * num16;
			double num17 = Module1.eym(*(float*)(data + 104));
			bradetoProfileT.Zx = BradetoDbStdBase.cm3 * num17;
			double num18 = Module1.eym(*(float*)(data + 108));
			bradetoProfileT.Zy = BradetoDbStdBase.cm3 * num18;
			double num19 = Module1.eym(*(float*)(data + 4));
			bradetoProfileT.Per = BradetoDbStdBase.cm * num19;
			// The slopes pass through eym with no unit factor.
			bradetoProfileT.Slope = Module1.eym(*(float*)(data + 168));
			bradetoProfileT.Slope2 = Module1.eym(*(float*)(data + 172));
			bradetoProfileT.AstmGrp = *(short*)(data + 148);
			double num22 = Module1.eym(*(float*)(data + 140));
			bradetoProfileT.Cw = BradetoDbStdBase.cm6 * num22;
			double num23 = Module1.eym(*(float*)(data + 136));
			bradetoProfileT.Yt = BradetoDbStdBase.cm * num23;
			// The float difference is narrowed to float before eym. For example, 4.0 - 1.5 = 2.5,
			// which is then multiplied by cm.
			double num24 = Module1.eym((float)((double)(*(float*)(data + 56)) - (double)(*(float*)(data + 188))));
			bradetoProfileT.e = BradetoDbStdBase.cm * num24;
			double num25 = Module1.eym(*(float*)(data + 180));
			bradetoProfileT.Au = BradetoDbStdBase.cm2 * num25;
			double num26 = Module1.eym(*(float*)(data + 184));
			bradetoProfileT.Av = BradetoDbStdBase.cm2 * num26;
			// Keeps this instance reachable until the native record has been fully read.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 11;
		}
	}
}
