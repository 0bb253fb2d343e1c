/*
 * Holds an immutable pair of decimal X and Y values with value equality. The default struct is (0,
 * 0).
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
	public struct Coordinates : IEquatable<Coordinates>
	{
		public decimal X { get; }

		public decimal Y { get; }

		public Coordinates(decimal x, decimal y)
		{
			X = x;
			Y = y;
		}

		public override bool Equals(object obj)
		{
			// The is test guards the unboxing cast, so null or another type returns false instead
			// of throwing.
			return (obj is Coordinates) && Equals((Coordinates)obj);
		}

		public bool Equals(Coordinates other)
		{
			// Decimal == compares numeric value, so 1.0m and 1.00m count as equal coordinates.
			return X == other.X && Y == other.Y;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.X.GetHashCode();
				code = (code * 16777619) ^ this.Y.GetHashCode();
				return code;
			}
		}

		public static bool operator ==(Coordinates left, Coordinates right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Coordinates left, Coordinates right)
		{
			return !(left == right);
		}
	}
}
