/*
 * Extends the T1 steel row with a second group of six values suffixed 2, laid out like the first
 * group and stored with no checks. Its View tags continue the numbering at 11 to 16 and reuse the
 * second arguments 242 to 247 from the first group. Tmin2 and Tmax2 take dimension units, and the
 * other four take StressLimit units.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelT2 : BradetoSteelT1
{
	private double m_Tmin2;

	private double m_Tmax2;

	private double m_Ry2;

	private double m_Ru2;

	private double m_Ryn2;

	private double m_Run2;

	[Units("Cross Section", "Dimensions")]
	[View(11, 242)]
	public double Tmin2
	{
		get
		{
			return m_Tmin2;
		}
		set
		{
			m_Tmin2 = value;
		}
	}

	[Units("Cross Section", "Dimensions")]
	[View(12, 243)]
	public double Tmax2
	{
		get
		{
			return m_Tmax2;
		}
		set
		{
			m_Tmax2 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(13, 244)]
	public double Ry2
	{
		get
		{
			return m_Ry2;
		}
		set
		{
			m_Ry2 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(14, 245)]
	public double Ru2
	{
		get
		{
			return m_Ru2;
		}
		set
		{
			m_Ru2 = value;
		}
	}

	[View(15, 246)]
	[Units("Material properties", "StressLimit")]
	public double Ryn2
	{
		get
		{
			return m_Ryn2;
		}
		set
		{
			m_Ryn2 = value;
		}
	}

	[View(16, 247)]
	[Units("Material properties", "StressLimit")]
	public double Run2
	{
		get
		{
			return m_Run2;
		}
		set
		{
			m_Run2 = value;
		}
	}
}
