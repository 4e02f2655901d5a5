/*
 * Steel row with only a name and a norm, both stored in the base-class fields, so ToString
 * reflects edits to Name.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelR : BradetoSteelBase
{
	[View(0, 0, 280)]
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
}
