/*
 * Turns native profile records into sheet rows. The constructor stamps the profile type into
 * Notes, and the other overrides name the row class, build its sortable list, and return picture
 * and icon ids. ConvertToProf reads floats at fixed byte offsets, widens each through
 * Module1.FloatToDouble and scales it by a BradetoDbStdBase factor. Unlike the angle and tee
 * mappings, it derives no field from a sum or difference of two reads.
 */
using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	/// <summary>
	/// Catalog of sheets. It fills BradetoProfileSheet rows from native records tagged kSeries7_Sheet.
	/// </summary>
	internal class BradetoDbStdSheet : BradetoDbStdBaseNoRope
	{
		public BradetoDbStdSheet()
		{
			// A throw from the assignment leaves constructed false, so the base Dispose(true) runs
			// before the exception leaves the constructor.
			bool constructed = false;
			try
			{
				Notes.eProfType = BradetoProfEnum.kSeries7_Sheet;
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
			return new BradetoProfileSheet();
		}

		protected override void CreateNewProfContainer()
		{
			this.m_Profs = new SortableBindingList<BradetoProfileSheet>(this.bAllowEdit.Ref);
		}

		protected override Type GetProfType()
		{
			Type typeFromHandle = typeof(BradetoProfileSheet);
			GC.KeepAlive(this);
			return typeFromHandle;
		}

		protected override int GetPicIdb()
		{
			return 340;
		}

		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			// The cast throws for any other row class. The last float read sits at offset 184, so
			// the record must span at least 188 bytes.
			BradetoProfileSheet bradetoProfileSheet = (BradetoProfileSheet)To;
			byte* data = (byte*)From;
			bradetoProfileSheet.H = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 8));
			bradetoProfileSheet.Tw = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 24));
			// Weight is read from offset 0 and scaled by kNcm instead of cm.
			double num3 = Module1.FloatToDouble(*(float*)data);
			bradetoProfileSheet.Wt = BradetoDbStdBase.kNcm * num3;
			bradetoProfileSheet.A = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 68));
			bradetoProfileSheet.Ix = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 72));
			bradetoProfileSheet.Iy = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 76));
			bradetoProfileSheet.J = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 128));
			bradetoProfileSheet.S = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 88));
			bradetoProfileSheet.Sy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 92));
			bradetoProfileSheet.Zx = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 104));
			bradetoProfileSheet.Zy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 108));
			bradetoProfileSheet.Per = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 4));
			// The short at offset 148 is stored as read, with no FloatToDouble call or scaling.
			bradetoProfileSheet.AstmGrp = *(short*)(data + 148);
			bradetoProfileSheet.Cw = BradetoDbStdBase.cm6 * Module1.FloatToDouble(*(float*)(data + 140));
			bradetoProfileSheet.Au = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 180));
			bradetoProfileSheet.Av = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 184));
			// Keeps this catalog reachable to the end of the conversion.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 7;
		}
	}
}
