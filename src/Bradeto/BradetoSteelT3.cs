/*
 * Extends the T2 steel row with a third group of six values suffixed 3, stored with no checks. An
 * object of this type therefore holds the first three groups. Its View tags continue the numbering
 * at 17 to 22 and again reuse the second arguments 242 to 247. Tmin3 and Tmax3 take dimension
 * units, and the other four take StressLimit units.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelT3 : BradetoSteelT2
{
	private double m_Tmin3;

	private double m_Tmax3;

	private double m_Ry3;

	private double m_Ru3;

	private double m_Ryn3;

	private double m_Run3;

	[View(17, 242)]
	[Units("Cross Section", "Dimensions")]
	public double Tmin3
	{
		get
		{
			return m_Tmin3;
		}
		set
		{
			m_Tmin3 = value;
		}
	}

	[Units("Cross Section", "Dimensions")]
	[View(18, 243)]
	public double Tmax3
	{
		get
		{
			return m_Tmax3;
		}
		set
		{
			m_Tmax3 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(19, 244)]
	public double Ry3
	{
		get
		{
			return m_Ry3;
		}
		set
		{
			m_Ry3 = value;
		}
	}

	[View(20, 245)]
	[Units("Material properties", "StressLimit")]
	public double Ru3
	{
		get
		{
			return m_Ru3;
		}
		set
		{
			m_Ru3 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(21, 246)]
	public double Ryn3
	{
		get
		{
			return m_Ryn3;
		}
		set
		{
			m_Ryn3 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(22, 247)]
	public double Run3
	{
		get
		{
			return m_Run3;
		}
		set
		{
			m_Run3 = value;
		}
	}
}
