/*
 * Turns native profile records into tee rows. The constructor stamps the profile type into Notes,
 * and the other overrides name the row class, build a sortable list of it, and return picture and
 * icon ids. ConvertToProf copies floats from fixed byte offsets of one record and widens each
 * through Module1.FloatToDouble. It scales most of them by a BradetoDbStdBase factor, leaves Slope
 * and Slope2 unscaled, and copies AstmGrp as a raw short. CreateNewProf, the list, GetProfType and
 * the cast must all name BradetoProfileT.
 */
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
			// If setting the type throws, the finally block disposes through the base class while
			// the exception keeps propagating.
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

		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			// The cast throws for any other row class. The float at offset 188 is the furthest
			// read, so the record must span at least 192 bytes.
			BradetoProfileT bradetoProfileT = (BradetoProfileT)To;
			byte* data = (byte*)From;
			bradetoProfileT.H = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 8));
			bradetoProfileT.Tw = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 24));
			bradetoProfileT.Bf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 12));
			bradetoProfileT.Tf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 28));
			bradetoProfileT.R = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 44));
			bradetoProfileT.Rbf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 48));
			// Rtw reads offset 176, a slot that the angle and sheet mappings do not read.
			bradetoProfileT.Rtw = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 176));
			bradetoProfileT.Wt = BradetoDbStdBase.kNcm * Module1.FloatToDouble(*(float*)data);
			bradetoProfileT.A = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 68));
			// Offset 56 also supplies the minuend of e below, so Yo and e come from the same
			// stored value.
			bradetoProfileT.Yo = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 56));
			bradetoProfileT.Ix = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 72));
			bradetoProfileT.Iy = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 76));
			bradetoProfileT.J = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 128));
			bradetoProfileT.S = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 88));
			bradetoProfileT.Sy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 92));
			bradetoProfileT.Svp = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 96));
			bradetoProfileT.Zx = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 104));
			bradetoProfileT.Zy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 108));
			bradetoProfileT.Per = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 4));
			// The slopes pass through FloatToDouble with no unit factor.
			bradetoProfileT.Slope = Module1.FloatToDouble(*(float*)(data + 168));
			bradetoProfileT.Slope2 = Module1.FloatToDouble(*(float*)(data + 172));
			// Stored as the raw 16-bit value, with no FloatToDouble call or factor.
			bradetoProfileT.AstmGrp = *(short*)(data + 148);
			bradetoProfileT.Cw = BradetoDbStdBase.cm6 * Module1.FloatToDouble(*(float*)(data + 140));
			bradetoProfileT.Yt = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 136));
			// The float difference is narrowed to float before FloatToDouble. For example, 4.0 -
			// 1.5 = 2.5, which is then multiplied by cm.
			bradetoProfileT.e = BradetoDbStdBase.cm * Module1.FloatToDouble((float)((double)(*(float*)(data + 56)) - (double)(*(float*)(data + 188))));
			bradetoProfileT.Au = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 180));
			bradetoProfileT.Av = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 184));
			// Keeps this catalog reachable until every field is written.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 11;
		}
	}
}
