/*
 * Turns native profile records into equal-leg angle rows for a catalog. The constructor stamps the
 * catalog's profile type into Notes, and the other overrides name the row class, build a sortable
 * list for it, and return picture and icon ids. ConvertToProf reads single-precision values at
 * fixed byte offsets in one record, widens each through Module1.FloatToDouble and scales it by a
 * BradetoDbStdBase factor. CreateNewProf, CreateNewProfContainer, GetProfType and the cast in
 * ConvertToProf all name BradetoProfileLeq and must stay in step.
 */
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
			// If the assignment below throws, constructed stays false and the finally block
			// disposes the half-built object through the base class before the exception
			// propagates; on success nothing is disposed.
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

		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			// The cast throws InvalidCastException if a row of another class is passed. Every read
			// is relative to From, so the record must span at least 188 bytes, since the float at
			// offset 184 is the last one read.
			BradetoProfileLeq bradetoProfileLeq = (BradetoProfileLeq)To;
			byte* data = (byte*)From;
			double num = Module1.FloatToDouble(*(float*)(data + 16));
			bradetoProfileLeq.Bf = BradetoDbStdBase.cm * num;
			bradetoProfileLeq.Tf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 20));
			bradetoProfileLeq.R = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 44));
			bradetoProfileLeq.Rbf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 48));
			// Weight comes from the record's first four bytes and is scaled by kNcm rather than
			// cm.
			bradetoProfileLeq.Wt = BradetoDbStdBase.kNcm * Module1.FloatToDouble(*(float*)data);
			bradetoProfileLeq.A = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 68));
			bradetoProfileLeq.I = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 72));
			bradetoProfileLeq.Iv = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 124));
			bradetoProfileLeq.J = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 128));
			bradetoProfileLeq.S = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 88));
			bradetoProfileLeq.Snp = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 100));
			bradetoProfileLeq.Z = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 104));
			bradetoProfileLeq.Per = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 4));
			// Offset 80 is read again below as the second addend of e.
			bradetoProfileLeq.Zo = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 80));
			// The group value is copied as a raw short with no FloatToDouble call or unit factor.
			bradetoProfileLeq.AstmGrp = *(short*)(data + 148);
			bradetoProfileLeq.Xt = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 132));
			bradetoProfileLeq.Cw = BradetoDbStdBase.cm6 * Module1.FloatToDouble(*(float*)(data + 140));
			// The two floats are added, narrowed back to float, and only then passed through
			// FloatToDouble and scaled. For example, 2.5 + 1.0 = 3.5 before the cm factor is
			// applied.
			bradetoProfileLeq.e = BradetoDbStdBase.cm * Module1.FloatToDouble((float)((double)(*(float*)(data + 120)) + (double)(*(float*)(data + 80))));
			bradetoProfileLeq.Au = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 180));
			bradetoProfileLeq.Av = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 184));
			// Keeps this catalog reachable until every field has been written.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 5;
		}
	}
}
