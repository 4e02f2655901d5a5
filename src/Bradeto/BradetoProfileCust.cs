/*
 * Serializable profile row type that adds nothing to BradetoProfilePropertyList.
 */
namespace Bradeto
{
    using System;

    [Serializable]
    internal class BradetoProfileCust : BradetoProfilePropertyList
    {
        public BradetoProfileCust()
        {
        }
    }
}
