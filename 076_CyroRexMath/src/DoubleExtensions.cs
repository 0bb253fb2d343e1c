using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for double.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// NaN never equals itself, so NaN returns false; infinities truncate to themselves and
        /// return true.
        /// </summary>
        public static bool IsInteger(this double self) => self == System.Math.Truncate(self);
    }
}
