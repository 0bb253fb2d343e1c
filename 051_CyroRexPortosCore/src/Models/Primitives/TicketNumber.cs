using System;
using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents a ticket number, like <see cref="DailySalesReportNumber"/> a positive <see cref="uint"/>.
	/// </summary>
	public struct TicketNumber : IEquatable<TicketNumber>, IComparable<TicketNumber>
	{
		/// <summary>
		/// Zero is the only uint refused.
		/// </summary>
		public const uint MinValue = 1;

		/// <summary>
		/// The upper bound equals uint.MaxValue, so only the lower bound can fail.
		/// </summary>
		public const uint MaxValue = 4294967295;

		private readonly uint value;

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public TicketNumber(uint value)
		{
			if (!IsValid(value))
			{
				throw new ArgumentOutOfRangeException(nameof(value));
			}

			this.value = value;
		}

		/// <summary>
		/// default(TicketNumber) holds 0 even though the constructor refuses 0.
		/// </summary>
		public static bool IsValid(uint value) => value >= MinValue && value <= MaxValue;

		/// <exception cref="ArgumentOutOfRangeException"></exception>
		public static explicit operator TicketNumber(uint value) => new TicketNumber(value);

		/// <summary>
		/// Widening to uint never fails, so it is implicit. The reverse can throw, so it is
		/// explicit.
		/// </summary>
		public static implicit operator uint(TicketNumber number) => number.value;

		public override int GetHashCode() => value.GetHashCode();

		public override bool Equals(object obj) => obj is TicketNumber number && Equals(number);

		public bool Equals(TicketNumber other) => value == other.value;

		public static bool operator ==(TicketNumber x, TicketNumber y) => x.Equals(y);

		public static bool operator !=(TicketNumber x, TicketNumber y) => !x.Equals(y);

		public int CompareTo(TicketNumber other) => value.CompareTo(other.value);

		public override string ToString() => value.ToInvariantString();
	}
}
