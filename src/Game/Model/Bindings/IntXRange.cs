/*
 * Specializes the generic Range type for IntX bounds.
 */
using IntXLib;
using System;

namespace Game.Model.Bindings
{
    [Serializable]
    public class IntXRange : Range<IntX>
    {
        /// <summary>
        /// Forwards both bounds unchanged to the base constructor, without checks.
        /// </summary>
        public IntXRange(IntX min, IntX max)
            : base(min, max)
        {

        }
    }

}
