/*
 * Extends the T3 steel row with a fourth group of six values suffixed 4, stored with no checks.
 * Through inheritance it holds all four groups and ends the chain. Its View tags continue the
 * numbering at 23 to 28 and reuse the second arguments 242 to 247. Tmin4 and Tmax4 take dimension
 * units, and the other four take StressLimit units.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelT4 : BradetoSteelT3
{
	private double m_Tmin4;

	private double m_Tmax4;

	private double m_Ry4;

	private double m_Ru4;

	private double m_Ryn4;

	private double m_Run4;

	[Units("Cross Section", "Dimensions")]
	[View(23, 242)]
	public double Tmin4
	{
		get
		{
			return m_Tmin4;
		}
		set
		{
			m_Tmin4 = value;
		}
	}

	[Units("Cross Section", "Dimensions")]
	[View(24, 243)]
	public double Tmax4
	{
		get
		{
			return m_Tmax4;
		}
		set
		{
			m_Tmax4 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(25, 244)]
	public double Ry4
	{
		get
		{
			return m_Ry4;
		}
		set
		{
			m_Ry4 = value;
		}
	}

	[View(26, 245)]
	[Units("Material properties", "StressLimit")]
	public double Ru4
	{
		get
		{
			return m_Ru4;
		}
		set
		{
			m_Ru4 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(27, 246)]
	public double Ryn4
	{
		get
		{
			return m_Ryn4;
		}
		set
		{
			m_Ryn4 = value;
		}
	}

	[Units("Material properties", "StressLimit")]
	[View(28, 247)]
	public double Run4
	{
		get
		{
			return m_Run4;
		}
		set
		{
			m_Run4 = value;
		}
	}
}
