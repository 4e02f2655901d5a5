/*
 * Serializable combination row type that adds nothing to BradetoCombinationPropertyList.
 */
namespace Bradeto
{
    using System;

    [Serializable]
    internal class BradetoCombinationCust : BradetoCombinationPropertyList
    {
        public BradetoCombinationCust()
        {
        }
    }
}
