using System;
using System.Globalization;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models
{
	/// <summary>
	/// Percentage from 0 to 100 with at most two decimal places. default(VatRate) skips the
	/// constructor and holds 0.
	/// </summary>
	public struct VatRate : IEquatable<VatRate>, IComparable<VatRate>, IFormattable
	{
		public const byte Scale = 2;

		public const decimal MinValue = 0m;
		public const decimal MaxValue = 100m;

		private readonly decimal value;

		public VatRate(decimal value)
		{
			// Values with more than two decimals are rejected, not rounded: 21.5 is accepted and
			// stored as 21.50, while 21.555 and 100.01 throw.
			if (!IsValid(value))
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}

			this.value = DecimalHelper.SetScale(value, Scale);
		}

		public static bool IsValid(decimal value)
		{
			return value >= MinValue
				&& value <= MaxValue
				&& DecimalHelper.GetScale(value) <= Scale;
		}

		/// <summary>
		/// This conversion is implicit, but an invalid decimal still throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static implicit operator VatRate(decimal value)
		{
			return new VatRate(value);
		}

		public static implicit operator decimal(VatRate amount)
		{
			return amount.value;
		}

		#region Equality members

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is VatRate && this.Equals((VatRate)obj);
		}

		public bool Equals(VatRate other)
		{
			return Equals(this, other);
		}

		public static bool Equals(VatRate x, VatRate y)
		{
			return x.value == y.value;
		}

		public static bool operator ==(VatRate x, VatRate y) => Equals(x, y);
		public static bool operator !=(VatRate x, VatRate y) => !Equals(x, y);

		#endregion

		#region Comparable members

		public int CompareTo(VatRate other) => this.value.CompareTo(other.value);

		#endregion

		#region Format members

		public string ToString(string format, IFormatProvider provider)
		{
			return this.value.ToString(format, provider);
		}

		public string ToString(IFormatProvider provider) => this.value.ToString(provider);

		/// <summary>
		/// Converts the current instance to it&apos;s string representation 
		/// formatted using a common fixed point (0.00) format 
		/// and an <see cref="CultureInfo.InvariantCulture"/> culture. 
		/// </summary>
		/// <returns>
		/// For such value '100.00', that is correct value of 100% rate, this function 
		/// will return '100.00'. 
		/// This method can be used to properly print out the value of <see cref="VatRate"/> object.
		/// </returns>
		public override string ToString()
		{
			// Always prints two decimals with a dot, so 21 gives "21.00" in any culture.
			return this.value.ToString("0.00", CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
