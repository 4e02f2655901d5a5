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
			// If the assignment throws, the base is disposed before the exception leaves the
			// constructor.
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

		/// <summary>
		/// Offsets are byte positions that must match the native record layout. Every read is a
		/// 4-byte float except AstmGrp, a short at offset 148.
		/// </summary>
		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			BradetoProfileLun bradetoProfileLun = (BradetoProfileLun)To;
			byte* data = (byte*)From;
			double num = Module1.eym(*(float*)(data + 8));
			bradetoProfileLun.H = BradetoDbStdBase.cm * num;
			double num2 = Module1.eym(*(float*)(data + 24));
			bradetoProfileLun.Tw = BradetoDbStdBase.cm * num2;
			double num3 = Module1.eym(*(float*)(data + 16));
			bradetoProfileLun.Bf = BradetoDbStdBase.cm * num3;
			double num4 = Module1.eym(*(float*)(data + 20));
			bradetoProfileLun.Tf = BradetoDbStdBase.cm * num4;
			double num5 = Module1.eym(*(float*)(data + 44));
			bradetoProfileLun.R = BradetoDbStdBase.cm * num5;
			double num6 = Module1.eym(*(float*)(data + 48));
			bradetoProfileLun.Rbf = BradetoDbStdBase.cm * num6;
			double num7 = Module1.eym(*(float*)data);
			bradetoProfileLun.Wt = BradetoDbStdBase.kNcm * num7;
			double num8 = Module1.eym(*(float*)(data + 68));
			bradetoProfileLun.A = BradetoDbStdBase.cm2 * num8;
			// The float at offset 80 feeds both Xo and the ex sum below, and the float at 60 feeds
			// both Yo and ey.
			double num9 = Module1.eym(*(float*)(data + 80));
			bradetoProfileLun.Xo = BradetoDbStdBase.cm * num9;
			double num10 = Module1.eym(*(float*)(data + 60));
			bradetoProfileLun.Yo = BradetoDbStdBase.cm * num10;
			double num11 = Module1.eym(*(float*)(data + 72));
			bradetoProfileLun.Ix = BradetoDbStdBase.cm4 * num11;
			double num12 = Module1.eym(*(float*)(data + 76));
			bradetoProfileLun.Iy = BradetoDbStdBase.cm4 * num12;
			double num13 = Module1.eym(*(float*)(data + 124));
			bradetoProfileLun.Iv = BradetoDbStdBase.cm4 * num13;
			double num14 = Module1.eym(*(float*)(data + 128));
			bradetoProfileLun.J = BradetoDbStdBase.cm4 * num14;
			double num15 = Module1.eym(*(float*)(data + 88));
			bradetoProfileLun.S = BradetoDbStdBase.cm3 * num15;
			double num16 = Module1.eym(*(float*)(data + 92));
			bradetoProfileLun.Sy = BradetoDbStdBase.cm3 * num16;
			double num17 = Module1.eym(*(float*)(data + 100));
			bradetoProfileLun.Snp = BradetoDbStdBase.cm3 * num17;
			double num18 = Module1.eym(*(float*)(data + 104));
			bradetoProfileLun.Zx = BradetoDbStdBase.cm3 * num18;
			double num19 = Module1.eym(*(float*)(data + 108));
			bradetoProfileLun.Zy = BradetoDbStdBase.cm3 * num19;
			// tgA passes through eym but gets no unit factor, unlike the neighbouring fields.
			bradetoProfileLun.tgA = Module1.eym(*(float*)(data + 64));
			double num21 = Module1.eym(*(float*)(data + 4));
			bradetoProfileLun.Per = BradetoDbStdBase.cm * num21;
			double num22 = Module1.eym(*(float*)(data + 132));
			bradetoProfileLun.Xt = BradetoDbStdBase.cm * num22;
			double num23 = Module1.eym(*(float*)(data + 136));
			bradetoProfileLun.Yt = BradetoDbStdBase.cm * num23;
			double num24 = Module1.eym(*(float*)(data + 140));
			bradetoProfileLun.Cw = BradetoDbStdBase.cm6 * num24;
			// The float sum is narrowed to float before eym. For example, 1.2 + 2.3 = 3.5, which
			// is then multiplied by cm.
			double num25 = Module1.eym((float)((double)(*(float*)(data + 120)) + (double)(*(float*)(data + 80))));
			bradetoProfileLun.ex = BradetoDbStdBase.cm * num25;
			// Same pattern as ex, using the floats at offsets 188 and 60.
			double num26 = Module1.eym((float)((double)(*(float*)(data + 188)) + (double)(*(float*)(data + 60))));
			bradetoProfileLun.ey = BradetoDbStdBase.cm * num26;
			double num27 = Module1.eym(*(float*)(data + 180));
			bradetoProfileLun.Au = BradetoDbStdBase.cm2 * num27;
			double num28 = Module1.eym(*(float*)(data + 184));
			bradetoProfileLun.Av = BradetoDbStdBase.cm2 * num28;
			bradetoProfileLun.AstmGrp = *(short*)(data + 148);
			// Keeps this instance reachable until the last field has been read from the native
			// record.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 6;
		}
	}
}
