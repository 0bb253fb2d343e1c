using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for <see cref="IntervalValueType"/>.
    /// </summary>
    internal static class IntervalValueTypeExtensions
    {
        /// <summary>
        /// Creates and returns string representation of interval boundary from the specified location.
        /// </summary>
        /// <param name="self">Object to invoke extension on.</param>
        /// <param name="position">Position of returned interval boundary representation.</param>
        /// <returns></returns>
        public static string ToString(this IntervalValueType self, IntervalNotationPosition position)
        {
            // The outer switch picks the side and the inner one the bound type; an unknown value
            // at either level throws NotSupportedException.
            switch (position)
            {
                case IntervalNotationPosition.Left:
                    switch (self)
                    {
                        // Left inclusive "[" and left exclusive "(" combine with the right side to
                        // form notation such as "[1, 5)".
                        case IntervalValueType.Inclusive: return "[";
                        case IntervalValueType.Exclusive: return "(";
                        default: throw new NotSupportedException();
                    }
                case IntervalNotationPosition.Right:
                    switch (self)
                    {
                        case IntervalValueType.Inclusive: return "]";
                        case IntervalValueType.Exclusive: return ")";
                        default: throw new NotSupportedException();
                    }
                // Every inner case returns or throws, so no case falls through into the next
                // position.
                default: throw new NotSupportedException();
            };
        }
    }
}
