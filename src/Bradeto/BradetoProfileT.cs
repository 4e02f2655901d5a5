/*
 * Holds one tee row as plain fields, filled by BradetoDbStdT.ConvertToProf and open to editing
 * through its properties. Each property reads or writes its private field directly, with no range
 * or null checks. The first View argument numbers the 28 properties from 1 in declaration order,
 * and Slope, Slope2, AstmGrp and KccFilePath carry no Units attribute. GetAstmGroup, SetAstmGroup,
 * GetKccFile and SetKccFile reach the same fields as the AstmGrp and KccFilePath properties.
 */
using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	[Serializable]
	internal class BradetoProfileT : BradetoProfileStdBase
	{
		/// <summary>
		/// ConvertToProf sets every field here except KccFilePath. H, Bf, Tw, Tf, R, Rbf and Rtw
		/// come from offsets 8, 12, 24, 28, 44, 48 and 176.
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

		[View(3, 268), Units("Cross Section", "Dimensions")]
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

		[Units("Cross Section", "Dimensions"), View(5, 211)]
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

		[Units("Cross Section", "Dimensions"), View(6, 212, "r")]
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

		/// <summary>
		/// Rtw's View carries the label r2 where Rbf's carries r, and Rtw is the only dimension
		/// read from offset 176.
		/// </summary>
		[View(7, 315, "r2"), Units("Cross Section", "Dimensions")]
		public double Rtw
		{
			get
			{
				return this.m_Rtw;
			}
			set
			{
				this.m_Rtw = value;
			}
		}

		[Units("Cross Section", "Properties2"), View(8, 217)]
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

		[View(9, 200), Units("Cross Section", "LinearWt")]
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
		/// Yo and e both derive from the float at offset 56. Yo is that float scaled by cm, and e
		/// is that float minus the float at offset 188, before scaling.
		/// </summary>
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

		[View(12, 219), Units("Cross Section", "Properties4")]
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

		[Units("Cross Section", "Properties4"), View(13, 256)]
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

		[Units("Cross Section", "Properties3"), View(14, 222)]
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

		[View(15, 223), Units("Cross Section", "Properties3")]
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

		/// <summary>
		/// Svp comes from offset 96, and its View shares the third argument Sf with the angle row's
		/// Snp.
		/// </summary>
		[Units("Cross Section", "Properties3"), View(16, 224, "Sf")]
		public double Svp
		{
			get
			{
				return this.m_Svp;
			}
			set
			{
				this.m_Svp = value;
			}
		}

		[View(17, 226), Units("Cross Section", "Properties3")]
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

		[View(18, 227), Units("Cross Section", "Properties3")]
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

		[View(19, 318), Units("Cross Section", "Properties1")]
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

		[Units("Cross Section", "Properties6"), View(20, 257)]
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

		[View(21, 263), Units("Cross Section", "Properties1")]
		public double e
		{
			get
			{
				return this.m_e;
			}
			set
			{
				this.m_e = value;
			}
		}

		[View(22, 316), Units("Cross Section", "Properties2")]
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

		[View(23, 317), Units("Cross Section", "Properties2")]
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

		[View(24, 0, 258), Units("Cross Section", "Properties1")]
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
		/// Slope and Slope2 come from offsets 168 and 172. They are the only doubles here stored
		/// without a BradetoDbStdBase factor.
		/// </summary>
		[View(25, 310, 311)]
		public double Slope
		{
			get
			{
				return this.m_Slope;
			}
			set
			{
				this.m_Slope = value;
			}
		}

		[View(26, 314, 313)]
		public double Slope2
		{
			get
			{
				return this.m_Slope2;
			}
			set
			{
				this.m_Slope2 = value;
			}
		}

		/// <summary>
		/// A short, matching the raw 16-bit read at offset 148, so values outside the short range
		/// cannot be stored.
		/// </summary>
		[View(27, 259, 260)]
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

		[View(28, 425, 426)]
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
		/// Stores path as given, null included, so GetKccFile and the property then return null.
		/// </summary>
		public override void SetKccFile(string path)
		{
			this.m_KccFilePath = path;
		}

		/// <summary>
		/// Only the path is initialised, to an empty string. Numeric fields stay 0 until the row is
		/// converted or edited.
		/// </summary>
		public BradetoProfileT()
		{
			this.m_KccFilePath = "";
		}

		/// <summary>
		/// One backing field per property, in the same order as the properties.
		/// </summary>
		private double m_H;

		private double m_Bf;

		private double m_Tw;

		private double m_Tf;

		private double m_R;

		private double m_Rbf;

		private double m_Rtw;

		private double m_A;

		private double m_Wt;

		private double m_Yo;

		private double m_Ix;

		private double m_Iy;

		private double m_J;

		private double m_S;

		private double m_Sy;

		private double m_Svp;

		private double m_Zx;

		private double m_Zy;

		private double m_Yt;

		private double m_Cw;

		private double m_e;

		private double m_Au;

		private double m_Av;

		private double m_Per;

		private double m_Slope;

		private double m_Slope2;

		private short m_AstmGrp;

		private string m_KccFilePath;
	}
}
