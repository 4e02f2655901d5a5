/*
 * Base for steel rows: adds a public norm field and uses the inherited name as the item's text.
 */
using System;
using MFCMIFC80;

namespace Bradeto;

[Serializable]
internal class BradetoSteelBase : BradetoMaterialBase
{
	public string m_Norm;

	public override string ToString()
	{
		return m_Name;
	}
}
