/*
 * Serializable material row type that adds nothing to BradetoMaterialPropertyList.
 */
namespace Bradeto
{
    using System;

    [Serializable]
    internal class BradetoMaterialCust : BradetoMaterialPropertyList
    {
        public BradetoMaterialCust()
        {
        }
    }
}
