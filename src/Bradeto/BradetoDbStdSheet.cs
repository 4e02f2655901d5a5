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
			// If the assignment throws, the base is disposed before the exception propagates.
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

		/// <summary>
		/// Byte offsets must match the native record layout. The same offsets carry the same
		/// quantities as in the angle converters.
		/// </summary>
		protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
		{
			BradetoProfileSheet bradetoProfileSheet = (BradetoProfileSheet)To;
			byte* data = (byte*)From;
			double num = Module1.eym(*(float*)(data + 8));
			bradetoProfileSheet.H = BradetoDbStdBase.cm * num;
			double num2 = Module1.eym(*(float*)(data + 24));
			bradetoProfileSheet.Tw = BradetoDbStdBase.cm * num2;
			double num3 = Module1.eym(*(float*)data);
			// Weight is scaled by kNcm, while the dimensions use cm.
			bradetoProfileSheet.Wt = BradetoDbStdBase.kNcm * num3;
			double num4 = Module1.eym(*(float*)(data + 68));
			bradetoProfileSheet.A = BradetoDbStdBase.cm2 * num4;
			double num5 = Module1.eym(*(float*)(data + 72));
			bradetoProfileSheet.Ix = BradetoDbStdBase.cm4 * num5;
			double num6 = Module1.eym(*(float*)(data + 76));
			bradetoProfileSheet.Iy = BradetoDbStdBase.cm4 * num6;
			double num7 = Module1.eym(*(float*)(data + 128));
			bradetoProfileSheet.J = BradetoDbStdBase.cm4 * num7;
			double num8 = Module1.eym(*(float*)(data + 88));
			bradetoProfileSheet.S = BradetoDbStdBase.cm3 * num8;
			double num9 = Module1.eym(*(float*)(data + 92));
			bradetoProfileSheet.Sy = BradetoDbStdBase.cm3 * num9;
			double num10 = Module1.eym(*(float*)(data + 104));
			bradetoProfileSheet.Zx = BradetoDbStdBase.cm3 * num10;
			double num11 = Module1.eym(*(float*)(data + 108));
			bradetoProfileSheet.Zy = BradetoDbStdBase.cm3 * num11;
			double num12 = Module1.eym(*(float*)(data + 4));
			bradetoProfileSheet.Per = BradetoDbStdBase.cm * num12;
			// The short at offset 148 is stored as read, with no eym call or scaling.
			bradetoProfileSheet.AstmGrp = *(short*)(data + 148);
			double num13 = Module1.eym(*(float*)(data + 140));
			bradetoProfileSheet.Cw = BradetoDbStdBase.cm6 * num13;
			double num14 = Module1.eym(*(float*)(data + 180));
			bradetoProfileSheet.Au = BradetoDbStdBase.cm2 * num14;
			double num15 = Module1.eym(*(float*)(data + 184));
			bradetoProfileSheet.Av = BradetoDbStdBase.cm2 * num15;
			// Keeps this instance reachable until all record reads are finished.
			GC.KeepAlive(this);
		}

		protected override int GetImgListIcon()
		{
			return 7;
		}
	}
}
