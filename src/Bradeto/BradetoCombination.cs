/*
 * Holds one combination row: a cost and an allowed flag, each a plain field behind a property
 * tagged with View.
 */
using System;
using System.Runtime.InteropServices;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoCombination : BradetoCombinationBase
{
	private double m_Cost;

	private bool m_Allowed;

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

	[View(3, 252, 253)]
	public bool Allowed
	{
		// The flag is marshalled as a single byte when native code reads or writes it.
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return m_Allowed;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			m_Allowed = value;
		}
	}
}
