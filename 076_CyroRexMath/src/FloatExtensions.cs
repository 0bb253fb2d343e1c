using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for float.
    /// </summary>
    public static class FloatExtensions
    {
        /// <summary>
        /// NaN returns false and infinities return true, because Truncate leaves infinities
        /// unchanged.
        /// </summary>
        public static bool IsInteger(this float self) => self == System.Math.Truncate(self);
    }
}
