using System;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents paragon number.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/../Documentation/dataType_ParagonNumber.adoc"/>
	public struct ParagonNumber : IEquatable<ParagonNumber>, IComparable<ParagonNumber>, IFormattable, IConvertible {
		#region Fields

		/// <summary><tt>[1; 4294967295]</tt></summary>
		public const uint MinValue = 1u;
		/// <summary>
		/// Equals uint.MaxValue, so the upper check always holds and only 0 is rejected.
		/// </summary>
		public const uint MaxValue = 4294967295u;

		/// <summary>
		/// default(ParagonNumber) holds 0, the one value the constructor refuses.
		/// </summary>
		private readonly uint _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentOutOfRangeException"><paramref name="number"/> is out of valid range</exception>
		public ParagonNumber(ParagonNumber number) : this(number._value) { }

		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of valid range</exception>
		public ParagonNumber(uint value) {
			if (!IsValid(value)) {
				throw new ArgumentOutOfRangeException(nameof(value));
			}

			_value = value;
		}
        #endregion

		#region Validators

		/// <summary>
		/// Determines whether instance of <see cref="uint"/> has a valid <see cref="ParagonNumber"/> and is supported.
		/// </summary>
		public static bool IsValid(uint value) {
			// For a uint this amounts to value != 0.
			return (MinValue <= value) && (value <= MaxValue);
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts <see cref="uint"/> to <see cref="ParagonNumber"/>.
		/// </summary>
		public static implicit operator ParagonNumber(uint value) {
			// This conversion is implicit, yet it throws ArgumentOutOfRangeException for 0.
			return new ParagonNumber(value);
		}

		/// <summary>
		/// Converts <see cref="ParagonNumber"/> to <see cref="uint"/>.
		/// </summary>
		public static implicit operator uint(ParagonNumber number) {
			return number._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			return (obj is ParagonNumber) && Equals((ParagonNumber) obj);
		}

		public bool Equals(ParagonNumber other) {
			return Equals(this, other);
		}

		public static bool Equals(ParagonNumber x, ParagonNumber y) {
			return x._value == y._value;
		}

		public static bool operator ==(ParagonNumber x, ParagonNumber y) {
			return Equals(x, y);
		}

		public static bool operator !=(ParagonNumber x, ParagonNumber y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		public int CompareTo(ParagonNumber other) {
			return _value.CompareTo(other._value);
		}

		#endregion

		#region ToString methods

		public string ToString(string format) {
			// The invariant culture applies when no provider is given.
			return _value.ToInvariantString(format);
		}

		public string ToString(string format, IFormatProvider provider) {
			return _value.ToString(format, provider);
		}

		public override string ToString() {
			return _value.ToInvariantString();
		}

		#endregion

		#region IConvertible

		public TypeCode GetTypeCode() {
			// Reports TypeCode.UInt32, the type of the stored value.
			return _value.GetTypeCode();
		}

		public bool ToBoolean(IFormatProvider provider) {
			// True for every constructed value, since only 0 converts to false.
			return Convert.ToBoolean(_value, provider);
		}

		public byte ToByte(IFormatProvider provider) {
			// Convert throws OverflowException when the number does not fit, e.g. 300 to byte. The
			// same holds for ToChar, ToInt16, ToSByte and ToUInt16, and for ToInt32 above
			// 2147483647.
			return Convert.ToByte(_value, provider);
		}

		public char ToChar(IFormatProvider provider) {
			return Convert.ToChar(_value, provider);
		}

		public DateTime ToDateTime(IFormatProvider provider) {
			// Convert.ToDateTime has no conversion from a number and throws InvalidCastException
			// for every value.
			return Convert.ToDateTime(_value, provider);
		}

		public decimal ToDecimal(IFormatProvider provider) {
			return Convert.ToDecimal(_value, provider);
		}

		public double ToDouble(IFormatProvider provider) {
			return Convert.ToDouble(_value, provider);
		}

		public short ToInt16(IFormatProvider provider) {
			return Convert.ToInt16(_value, provider);
		}

		public int ToInt32(IFormatProvider provider) {
			return Convert.ToInt32(_value, provider);
		}

		public long ToInt64(IFormatProvider provider) {
			return Convert.ToInt64(_value, provider);
		}

		public sbyte ToSByte(IFormatProvider provider) {
			return Convert.ToSByte(_value, provider);
		}

		public float ToSingle(IFormatProvider provider) {
			// A float keeps 24 significant bits, so 16777217 becomes 16777216.
			return Convert.ToSingle(_value, provider);
		}

		public string ToString(IFormatProvider provider) {
			return _value.ToString(provider);
		}

		public object ToType(Type conversionType, IFormatProvider provider) {
			return ((IConvertible) _value).ToType(conversionType, provider);
		}

		public ushort ToUInt16(IFormatProvider provider) {
			return Convert.ToUInt16(_value, provider);
		}

		public uint ToUInt32(IFormatProvider provider) {
			return Convert.ToUInt32(_value, provider);
		}

		public ulong ToUInt64(IFormatProvider provider) {
			return Convert.ToUInt64(_value, provider);
		}

		#endregion

		#region Relational operators

		/// <summary>
		/// Determines whether one specified <see cref="ParagonNumber"/> is less than another specified <see cref="ParagonNumber"/>.
		/// </summary>
		public static bool operator <(ParagonNumber left, ParagonNumber right) {
			// Ordering follows the unsigned numeric value.
			return left.CompareTo(right) < 0;
		}

		/// <summary>
		/// Determines whether one specified <see cref="ParagonNumber"/> is less than or equal another specified <see cref="ParagonNumber"/>.
		/// </summary>
		public static bool operator <=(ParagonNumber left, ParagonNumber right) {
			return left.CompareTo(right) <= 0;
		}

		/// <summary>
		/// Determines whether one specified <see cref="ParagonNumber"/> is greater than another specified <see cref="ParagonNumber"/>.
		/// </summary>
		public static bool operator >(ParagonNumber left, ParagonNumber right) {
			return left.CompareTo(right) > 0;
		}

		/// <summary>
		/// Determines whether one specified <see cref="ParagonNumber"/> is greater than or equal another specified <see cref="ParagonNumber"/>.
		/// </summary>
		public static bool operator >=(ParagonNumber left, ParagonNumber right) {
			return left.CompareTo(right) >= 0;
		}

		#endregion
	}
}
