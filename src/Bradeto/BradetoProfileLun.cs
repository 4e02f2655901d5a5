/*
 * Holds one unequal-leg angle row as plain fields, filled by BradetoDbStdLun.ConvertToProf and
 * edited through the properties. Every property is a direct getter and setter over its private
 * field with no checks, so any value is stored as given, including NaN, negatives or a null path.
 * The first View argument numbers the properties 1 to 30 in declaration order. tgA, AstmGrp and
 * KccFilePath carry no Units attribute.
 */
using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	[Serializable]
	internal class BradetoProfileLun : BradetoProfileStdBase
	{
		/// <summary>
		/// The six properties tagged Dimensions come first, and ConvertToProf fills them from
		/// offsets 8, 16, 24, 20, 44 and 48, scaled by cm.
		/// </summary>
		[View(1, 182), Units("Cross Section", "Dimensions")]
		public double H
		{
			get
			{
				return this.m_H;
			}
			set
			{
				this.m_H = value;
			}
		}

		[View(2, 203), Units("Cross Section", "Dimensions")]
		public double Bf
		{
			get
			{
				return this.m_Bf;
			}
			set
			{
				this.m_Bf = value;
			}
		}

		[View(3, 269), Units("Cross Section", "Dimensions")]
		public double Tw
		{
			get
			{
				return this.m_Tw;
			}
			set
			{
				this.m_Tw = value;
			}
		}

		[View(4, 270), Units("Cross Section", "Dimensions")]
		public double Tf
		{
			get
			{
				return this.m_Tf;
			}
			set
			{
				this.m_Tf = value;
			}
		}

		[View(5, 211), Units("Cross Section", "Dimensions")]
		public double R
		{
			get
			{
				return this.m_R;
			}
			set
			{
				this.m_R = value;
			}
		}

		[View(6, 212, "r"), Units("Cross Section", "Dimensions")]
		public double Rbf
		{
			get
			{
				return this.m_Rbf;
			}
			set
			{
				this.m_Rbf = value;
			}
		}

		[Units("Cross Section", "Properties2"), View(7, 217)]
		public double A
		{
			get
			{
				return this.m_A;
			}
			set
			{
				this.m_A = value;
			}
		}

		[View(8, 200), Units("Cross Section", "LinearWt")]
		public double Wt
		{
			get
			{
				return this.m_Wt;
			}
			set
			{
				this.m_Wt = value;
			}
		}

		/// <summary>
		/// Xo and Yo are both filled from raw floats by BradetoDbStdLun.ConvertToProf, at offsets 80
		/// and 60.
		/// </summary>
		[Units("Cross Section", "Properties1"), View(9, 262)]
		public double Xo
		{
			get
			{
				return this.m_Xo;
			}
			set
			{
				this.m_Xo = value;
			}
		}

		[Units("Cross Section", "Properties1"), View(10, 271)]
		public double Yo
		{
			get
			{
				return this.m_Yo;
			}
			set
			{
				this.m_Yo = value;
			}
		}

		[View(11, 218), Units("Cross Section", "Properties4")]
		public double Ix
		{
			get
			{
				return this.m_Ix;
			}
			set
			{
				this.m_Ix = value;
			}
		}

		[Units("Cross Section", "Properties4"), View(12, 219)]
		public double Iy
		{
			get
			{
				return this.m_Iy;
			}
			set
			{
				this.m_Iy = value;
			}
		}

		[View(13, 266), Units("Cross Section", "Properties4")]
		public double Iv
		{
			get
			{
				return this.m_Iv;
			}
			set
			{
				this.m_Iv = value;
			}
		}

		[View(14, 256), Units("Cross Section", "Properties4")]
		public double J
		{
			get
			{
				return this.m_J;
			}
			set
			{
				this.m_J = value;
			}
		}

		[Units("Cross Section", "Properties3"), View(15, 222)]
		public double S
		{
			get
			{
				return this.m_S;
			}
			set
			{
				this.m_S = value;
			}
		}

		[Units("Cross Section", "Properties3"), View(16, 223)]
		public double Sy
		{
			get
			{
				return this.m_Sy;
			}
			set
			{
				this.m_Sy = value;
			}
		}

		[Units("Cross Section", "Properties3"), View(17, 225, "Sf")]
		public double Snp
		{
			get
			{
				return this.m_Snp;
			}
			set
			{
				this.m_Snp = value;
			}
		}

		[View(18, 226), Units("Cross Section", "Properties3")]
		public double Zx
		{
			get
			{
				return this.m_Zx;
			}
			set
			{
				this.m_Zx = value;
			}
		}

		[Units("Cross Section", "Properties3"), View(19, 227)]
		public double Zy
		{
			get
			{
				return this.m_Zy;
			}
			set
			{
				this.m_Zy = value;
			}
		}

		[Units("Cross Section", "Properties1"), View(20, 318)]
		public double Xt
		{
			get
			{
				return this.m_Xt;
			}
			set
			{
				this.m_Xt = value;
			}
		}

		/// <summary>
		/// Xt and Yt share the second View argument 318, and ex and ey below share 320.
		/// </summary>
		[Units("Cross Section", "Properties1"), View(21, 318)]
		public double Yt
		{
			get
			{
				return this.m_Yt;
			}
			set
			{
				this.m_Yt = value;
			}
		}

		[Units("Cross Section", "Properties6"), View(22, 257)]
		public double Cw
		{
			get
			{
				return this.m_Cw;
			}
			set
			{
				this.m_Cw = value;
			}
		}

		/// <summary>
		/// ex and ey are stored already derived. ConvertToProf builds each from a sum of two record
		/// floats, one of which is the value that also fills Xo or Yo.
		/// </summary>
		[Units("Cross Section", "Properties1"), View(23, 320)]
		public double ex
		{
			get
			{
				return this.m_ex;
			}
			set
			{
				this.m_ex = value;
			}
		}

		[Units("Cross Section", "Properties1"), View(24, 320)]
		public double ey
		{
			get
			{
				return this.m_ey;
			}
			set
			{
				this.m_ey = value;
			}
		}

		[View(25, 316), Units("Cross Section", "Properties2")]
		public double Au
		{
			get
			{
				return this.m_Au;
			}
			set
			{
				this.m_Au = value;
			}
		}

		[View(26, 317), Units("Cross Section", "Properties2")]
		public double Av
		{
			get
			{
				return this.m_Av;
			}
			set
			{
				this.m_Av = value;
			}
		}

		/// <summary>
		/// tgA is the only double in this row that ConvertToProf stores without a BradetoDbStdBase
		/// factor.
		/// </summary>
		[View(27, 272, 273)]
		public double tgA
		{
			get
			{
				return this.m_tgA;
			}
			set
			{
				this.m_tgA = value;
			}
		}

		[View(28, 0, 258), Units("Cross Section", "Properties1")]
		public double Per
		{
			get
			{
				return this.m_Per;
			}
			set
			{
				this.m_Per = value;
			}
		}

		/// <summary>
		/// The property is short, not double, matching the raw 16-bit read in ConvertToProf, so
		/// values outside -32768 to 32767 cannot be stored.
		/// </summary>
		[View(29, 259, 260)]
		public short AstmGrp
		{
			get
			{
				return this.m_AstmGrp;
			}
			set
			{
				this.m_AstmGrp = value;
			}
		}

		/// <summary>
		/// ConvertToProf leaves only this member untouched, so it changes only through this setter
		/// or SetKccFile.
		/// </summary>
		[View(30, 425, 426)]
		public string KccFilePath
		{
			get
			{
				return this.m_KccFilePath;
			}
			set
			{
				this.m_KccFilePath = value;
			}
		}

		/// <summary>
		/// Returns the same field the AstmGrp property exposes, so a value set through SetAstmGroup
		/// is visible through the property, and the reverse also holds.
		/// </summary>
		public override short GetAstmGroup()
		{
			short result = this.m_AstmGrp;
			return result;
		}

		public override void SetAstmGroup(short g)
		{
			this.m_AstmGrp = g;
		}

		public override string GetKccFile()
		{
			string result = this.m_KccFilePath;
			return result;
		}

		/// <summary>
		/// Stores path as given, null included, and GetKccFile then returns that null.
		/// </summary>
		public override void SetKccFile(string path)
		{
			this.m_KccFilePath = path;
		}

		/// <summary>
		/// Only the path is set here, to an empty string rather than null. The numeric fields keep
		/// their default 0 until the row is converted or edited.
		/// </summary>
		public BradetoProfileLun()
		{
			this.m_KccFilePath = "";
		}

		/// <summary>
		/// Backing fields, one per property, declared in the same order as the properties.
		/// </summary>
		private double m_H;

		private double m_Bf;

		private double m_Tw;

		private double m_Tf;

		private double m_R;

		private double m_Rbf;

		private double m_A;

		private double m_Wt;

		private double m_Xo;

		private double m_Yo;

		private double m_Ix;

		private double m_Iy;

		private double m_Iv;

		private double m_J;

		private double m_S;

		private double m_Sy;

		private double m_Snp;

		private double m_Zx;

		private double m_Zy;

		private double m_Xt;

		private double m_Yt;

		private double m_Cw;

		private double m_ex;

		private double m_ey;

		private double m_Au;

		private double m_Av;

		private double m_tgA;

		private double m_Per;

		/// <summary>
		/// A 16-bit field, which ConvertToProf copies straight from the record's short at offset
		/// 148.
		/// </summary>
		private short m_AstmGrp;

		private string m_KccFilePath;
	}
}
