/*
 * Steel row with a name, a norm, three values (E, G, Ro) and one group of six values suffixed 1.
 * Each property reads and writes its own field with no checks. The Units tags give the category
 * each value is shown in. The first View argument numbers the properties 0 to 10, and the derived
 * T2, T3 and T4 classes continue that sequence.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelT1 : BradetoSteelBase
{
	private double m_E;

	private double m_G;

	private double m_Ro;

	private double m_Tmin1;

	private double m_Tmax1;

	private double m_Ry1;

	private double m_Ru1;

	private double m_Ryn1;

	private double m_Run1;

	/// <summary>
	/// Name and Norm write the base-class fields, so ToString always shows the current Name.
	/// </summary>
	[View(0, 261, 180)]
	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}

	[View(1, 240, 241)]
	public string Norm
	{
		get
		{
			return m_Norm;
		}
		set
		{
			m_Norm = value;
		}
	}

	[View(2, 321)]
	[Units("Material properties", "StressLimit")]
	public double E
	{
		get
		{
			return m_E;
		}
		set
		{
			m_E = value;
		}
	}

	[View(3, 322)]
	[Units("Material properties", "StressLimit")]
	public double G
	{
		get
		{
			return m_G;
		}
		set
		{
			m_G = value;
		}
	}

	[View(4, 323)]
	[Units("Material properties", "Density")]
	public double Ro
	{
		get
		{
			return m_Ro;
		}
		set
		{
			m_Ro = value;
		}
	}

	/// <summary>
	/// Tmin1 and Tmax1 take Cross Section dimension units, while the other four values in the group
	/// take StressLimit units.
	/// </summary>
	[View(5, 242)]
	[Units("Cross Section", "Dimensions")]
	public double Tmin1
	{
		get
		{
			return m_Tmin1;
		}
		set
		{
			m_Tmin1 = value;
		}
	}

	[View(6, 243)]
	[Units("Cross Section", "Dimensions")]
	public double Tmax1
	{
		get
		{
			return m_Tmax1;
		}
		set
		{
			m_Tmax1 = value;
		}
	}

	[View(7, 244)]
	[Units("Material properties", "StressLimit")]
	public double Ry1
	{
		get
		{
			return m_Ry1;
		}
		set
		{
			m_Ry1 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(8, 245)]
	public double Ru1
	{
		get
		{
			return m_Ru1;
		}
		set
		{
			m_Ru1 = value;
		}
	}

	[View(9, 246)]
	[Units("Material properties", "StressLimit")]
	public double Ryn1
	{
		get
		{
			return m_Ryn1;
		}
		set
		{
			m_Ryn1 = value;
		}
	}

	[View(10, 247)]
	[Units("Material properties", "StressLimit")]
	public double Run1
	{
		get
		{
			return m_Run1;
		}
		set
		{
			m_Run1 = value;
		}
	}
}
