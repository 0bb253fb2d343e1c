/*
 * Copies an IntervalValue by building a new one from its Value and Type.
 */
using System;

namespace CyroRex.Math.Extensions
{
    public static class IntervalValueExtensions
    {
        public static IntervalValue<T> DeepClone<T>(this IntervalValue<T> self)
            where T : struct, IComparable<T>, IEquatable<T>
        {
            return new IntervalValue<T>(self.Value, self.Type);
        }
    }
}
