/*
 * Turns native profile records into unequal-leg angle rows. The constructor stamps the profile
 * type into Notes, and the remaining overrides name the row class, create a sortable list of that
 * class, and return picture and icon ids. ConvertToProf copies single-precision values from fixed
 * byte offsets of one record into the row. It widens each through Module1.FloatToDouble and scales
 * it by the cm, cm2, cm3, cm4, cm6 or kNcm factor from BradetoDbStdBase. The row class named in
 * CreateNewProf, the list and GetProfType must match the cast in ConvertToProf.
 */
using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	/// <summary>
	/// Catalog of unequal-leg angles. It fills BradetoProfileLun rows from native records tagged
	/// kSeries6_LUN.
	/// </summary>
	internal class BradetoDbStdLun : BradetoDbStdBaseNoRope
	{
		public BradetoDbStdLun()
		{
			// When the assignment throws, the finally block sees constructed still false and
			// disposes the object through the base class, and the exception still reaches the
			// caller.
			bool constructed = false;
			try
			{
				Notes.eProfType = BradetoProfEnum.kSeries6_LUN;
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
			return new BradetoProfileLun();
		}

		protected override void CreateNewProfContainer()
		{
			this.m_Profs = new SortableBindingList<BradetoProfileLun>(this.bAllowEdit.Ref);
		}

		protected override Type GetProfType()
		{
			Type typeFromHandle = typeof(BradetoProfileLun);
			GC.KeepAlive(this);
			return typeFromHandle;
		}

		protected override int GetPicIdb()
		{
			return 339;
		}

		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			// A row of any other class makes this cast throw. The highest read is the float at
			// offset 188, so the record must span at least 192 bytes.
			BradetoProfileLun bradetoProfileLun = (BradetoProfileLun)To;
			byte* data = (byte*)From;
			bradetoProfileLun.H = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 8));
			bradetoProfileLun.Tw = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 24));
			bradetoProfileLun.Bf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 16));
			bradetoProfileLun.Tf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 20));
			bradetoProfileLun.R = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 44));
			bradetoProfileLun.Rbf = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 48));
			bradetoProfileLun.Wt = BradetoDbStdBase.kNcm * Module1.FloatToDouble(*(float*)data);
			bradetoProfileLun.A = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 68));
			// Offsets 80 and 60 are read again below as addends of ex and ey, so Xo and ex share a
			// source value, and so do Yo and ey.
			bradetoProfileLun.Xo = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 80));
			bradetoProfileLun.Yo = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 60));
			bradetoProfileLun.Ix = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 72));
			bradetoProfileLun.Iy = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 76));
			bradetoProfileLun.Iv = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 124));
			bradetoProfileLun.J = BradetoDbStdBase.cm4 * Module1.FloatToDouble(*(float*)(data + 128));
			bradetoProfileLun.S = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 88));
			bradetoProfileLun.Sy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 92));
			bradetoProfileLun.Snp = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 100));
			bradetoProfileLun.Zx = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 104));
			bradetoProfileLun.Zy = BradetoDbStdBase.cm3 * Module1.FloatToDouble(*(float*)(data + 108));
			// tgA passes through FloatToDouble but gets no unit factor, unlike the neighbouring
			// fields.
			bradetoProfileLun.tgA = Module1.FloatToDouble(*(float*)(data + 64));
			bradetoProfileLun.Per = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 4));
			bradetoProfileLun.Xt = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 132));
			bradetoProfileLun.Yt = BradetoDbStdBase.cm * Module1.FloatToDouble(*(float*)(data + 136));
			bradetoProfileLun.Cw = BradetoDbStdBase.cm6 * Module1.FloatToDouble(*(float*)(data + 140));
			// The float sum is narrowed to float before FloatToDouble. For example, 1.2 + 2.3 =
			// 3.5, which is then multiplied by cm.
			bradetoProfileLun.ex = BradetoDbStdBase.cm * Module1.FloatToDouble((float)((double)(*(float*)(data + 120)) + (double)(*(float*)(data + 80))));
			// ey uses the same narrowing as ex, pairing offset 188 with the Yo value at 60.
			bradetoProfileLun.ey = BradetoDbStdBase.cm * Module1.FloatToDouble((float)((double)(*(float*)(data + 188)) + (double)(*(float*)(data + 60))));
			bradetoProfileLun.Au = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 180));
			bradetoProfileLun.Av = BradetoDbStdBase.cm2 * Module1.FloatToDouble(*(float*)(data + 184));
			// The group is a raw 16-bit value, copied without FloatToDouble or any factor.
			bradetoProfileLun.AstmGrp = *(short*)(data + 148);
			// Keeps this catalog reachable until the last field is written.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 6;
		}
	}
}
