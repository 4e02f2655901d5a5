/*
 * Material row base that exposes the inherited m_Name as a public Name property with a View
 * attribute, so reflection-based column lookups such as BradetoDbCust.GetViewAttributes find it.
 */
namespace Bradeto
{
    using System;

    [Serializable]
    internal class BradetoMaterialCustBase : BradetoMaterialBase
    {
        [View(0, 261, 180)]
        public string Name
        {
            get
            {
                string result0;
                result0 = m_Name;
                return result0;
            }
            set
            {
                m_Name = value;
            }
        }
    }
}
