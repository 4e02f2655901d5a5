/*
 * Holds one combination row with a cost and two values, N and Nn, tagged with the ForceLimit units
 * category. Each property only stores to or reads from its own field.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoCombinationR : BradetoCombinationBase
{
	private double m_Cost;

	private double m_N;

	private double m_Nn;

	[View(2, 254, 255)]
	public double Cost
	{
		get
		{
			return m_Cost;
		}
		set
		{
			m_Cost = value;
		}
	}

	[Units("Material properties", "ForceLimit")]
	[View(3, 282)]
	public double N
	{
		get
		{
			return m_N;
		}
		set
		{
			m_N = value;
		}
	}

	[Units("Material properties", "ForceLimit")]
	[View(4, 281)]
	public double Nn
	{
		get
		{
			return m_Nn;
		}
		set
		{
			m_Nn = value;
		}
	}
}
