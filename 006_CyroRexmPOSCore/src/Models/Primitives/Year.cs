using System;

namespace CyroRex.mPOS.Core.Models.Primitives
{
    /// <summary>
    /// A calendar year, from 1 to 9999 as DateTime allows.
    /// </summary>
    public struct Year : IEquatable<Year>
    {
        public const int MinValue = 1;
        public const int MaxValue = 9999;

        /// <summary>
        /// default(Year) skips the constructor and holds 0, which is below MinValue.
        /// </summary>
        readonly int value;

        public Year(int value)
        {
            if (value < MinValue || value > MaxValue)
                throw new ArgumentOutOfRangeException(nameof(value));

            this.value = value;
        }

        /// <summary>
        /// Assigning an out-of-range int throws ArgumentOutOfRangeException, because the conversion
        /// goes through the checked constructor.
        /// </summary>
        public static implicit operator Year(int value)
        {
            return new Year(value);
        }

        public static implicit operator int(Year year)
        {
            return year.value;
        }

        public override int GetHashCode() => this.value.GetHashCode();

        public override bool Equals(object obj) => obj is Year other && this.Equals(other);

        public bool Equals(Year other) => this.value == other.value;

        public override string ToString() => this.value.ToString();
    }
}
