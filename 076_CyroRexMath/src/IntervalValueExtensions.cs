using System;

namespace CyroRex.Math
{
    /// <summary>
    /// Extention methods <see cref="IntervalValue{T}"/>.
    /// </summary>
    public static class IntervalValueExtensions
    {
        /// <summary>
        /// Creates a new <see cref="IntervalValue{T}"/> that is a copy of the current instance.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IntervalValue<T> DeepClone<T>(this IntervalValue<T> self)
            where T : struct, IComparable<T>, IEquatable<T>
            => new IntervalValue<T>(self.Value, self.Type);
    }
}
