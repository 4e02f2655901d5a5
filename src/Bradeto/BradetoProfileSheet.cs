/*
 * Holds one sheet row as plain fields, filled by BradetoDbStdSheet.ConvertToProf and open to
 * editing through its properties. Each property reads or writes its private field directly with no
 * checks, so any double, and a null path, is accepted as given. The first View argument numbers
 * the 17 properties from 1 in declaration order. AstmGrp and KccFilePath carry no Units attribute.
 */
using System;
using System.Runtime.CompilerServices;

namespace Bradeto
{
	[Serializable]
	internal class BradetoProfileSheet : BradetoProfileStdBase
	{
		/// <summary>
		/// ConvertToProf sets every field here except KccFilePath. H and Tw come from offsets 8 and
		/// 24, scaled by cm.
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

		[View(2, 206), Units("Cross Section", "Dimensions")]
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

		[Units("Cross Section", "Properties2"), View(3, 217)]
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

		[View(4, 200), Units("Cross Section", "LinearWt")]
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

		[View(5, 218), Units("Cross Section", "Properties4")]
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

		[View(6, 219), Units("Cross Section", "Properties4")]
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

		[Units("Cross Section", "Properties4"), View(7, 256)]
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

		[Units("Cross Section", "Properties3"), View(8, 222)]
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

		[View(9, 223), Units("Cross Section", "Properties3")]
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

		[View(10, 226), Units("Cross Section", "Properties3")]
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

		[View(11, 227), Units("Cross Section", "Properties3")]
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

		[View(12, 257), Units("Cross Section", "Properties6")]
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

		[Units("Cross Section", "Properties2"), View(13, 316)]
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

		[Units("Cross Section", "Properties2"), View(14, 317)]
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

		[View(15, 0, 258), Units("Cross Section", "Properties1")]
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
		/// Kept as a short to match the raw 16-bit read at offset 148. The GetAstmGroup and
		/// SetAstmGroup overrides below use the same field.
		/// </summary>
		[View(16, 259, 260)]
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

		[View(17, 425, 426)]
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
		/// Returns the value the AstmGrp property last stored, so both routes stay in step.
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
		/// Accepts null as given, and GetKccFile and the KccFilePath property then both return
		/// null.
		/// </summary>
		public override void SetKccFile(string path)
		{
			this.m_KccFilePath = path;
		}

		/// <summary>
		/// Only the path is set, to an empty string instead of null. Every numeric field keeps its
		/// default 0 until the row is converted or edited.
		/// </summary>
		public BradetoProfileSheet()
		{
			this.m_KccFilePath = "";
		}

		/// <summary>
		/// One backing field per property, declared in the same order as the properties.
		/// </summary>
		private double m_H;

		private double m_Tw;

		private double m_A;

		private double m_Wt;

		private double m_Ix;

		private double m_Iy;

		private double m_J;

		private double m_S;

		private double m_Sy;

		private double m_Zx;

		private double m_Zy;

		private double m_Cw;

		private double m_Au;

		private double m_Av;

		private double m_Per;

		private short m_AstmGrp;

		private string m_KccFilePath;
	}
}
