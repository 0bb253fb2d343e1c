/*
 * Holds a configuration value as one string: typed inputs are turned into text when the value is
 * built, and the text is parsed back when a typed result is asked for. Each typed constructor
 * formats through a culture, the invariant one unless a culture is given, and chains to the string
 * constructor, the only place Value is set. The parameterless conversion overloads mostly parse
 * with the invariant culture, so a value written and read through the defaults comes back the
 * same. Equality, hashing and ordering all compare the stored text ordinally. A null Value is the
 * null state that default(MetaValue) and Null both carry.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace WellaLio.Configuration
{
	/// <summary>
	/// The debugger shows the stored text, or null, rather than the struct's type name.
	/// </summary>
	[DebuggerDisplay("{Value}")]
	internal struct MetaValue : IConvertible, ICloneable, IEquatable<MetaValue>, IComparable<MetaValue>, IComparable
	{
		#region Constructors

		/// <summary>
		/// Culture-free overloads format with the invariant culture, so new MetaValue(1.5) stores
		/// "1.5" on every machine, where a German culture would give "1,5".
		/// </summary>
		public MetaValue(Boolean value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Char value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(SByte value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Byte value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Int16 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(UInt16 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Int32 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(UInt32 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Int64 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(UInt64 value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Single value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Double value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(Decimal value) : this(value, CultureInfo.InvariantCulture) { }

		public MetaValue(DateTime value) : this(value, CultureInfo.InvariantCulture) { }

		#region Formats

		/// <summary>
		/// Each overload turns the value into text with the given culture and hands it to the
		/// string constructor. After that only the text is kept, not the original type.
		/// </summary>
		public MetaValue(Boolean value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Char value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(SByte value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Byte value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Int16 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(UInt16 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Int32 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(UInt32 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Int64 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(UInt64 value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Single value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Double value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(Decimal value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		public MetaValue(DateTime value, CultureInfo cultureInfo) : this(value.ToString(cultureInfo)) { }

		#endregion /Formats

		/// <summary>
		/// A null string is accepted and gives the null state.
		/// </summary>
		public MetaValue(String value)
		{
			Value = value;
		}

		/// <summary>
		/// Copies the string reference. Strings cannot change, so sharing the reference is enough.
		/// </summary>
		public MetaValue(MetaValue value)
		{
			Value = value.Value;
		}

		#endregion /Constructors
		#region Properties

		/// <summary>
		/// Set once, at construction. It is the only state the struct has.
		/// </summary>
		public String Value { get; }

		/// <summary>
		/// True for default(MetaValue), for Null and for a value built from a null string.
		/// </summary>
		public Boolean IsNull => (Value == null);

		/// <summary>
		/// The same as default(MetaValue), since no constructor runs and Value stays null.
		/// </summary>
		public static MetaValue Null { get; } = new MetaValue();

		#endregion /Properties
		#region Methods

		/// <summary>
		/// Returns an equal copy that holds the same string reference.
		/// </summary>
		public MetaValue DeepClone() => new MetaValue(this);

		#region Framework

		public override Int32 GetHashCode()
		{
			// Null hashes to 0, so it matches Equals, which treats two nulls as equal.
			if (Value == null) return 0;

			return StringComparer.Ordinal.GetHashCode(Value);
		}

		public override bool Equals(Object obj)
		{
			if (obj is MetaValue value) return Equals(value);

			return false;
		}

		public Boolean Equals(MetaValue other) => Equals(this, other);

		/// <summary>
		/// Ordinal and case-sensitive: "1.0" and "1" are unequal even though both parse to the same
		/// number.
		/// </summary>
		public static Boolean Equals(MetaValue first, MetaValue second) =>
			StringComparer.Ordinal.Equals(first.Value, second.Value);

		public static Boolean operator ==(MetaValue left, MetaValue right) => left.Equals(right);

		public static Boolean operator !=(MetaValue left, MetaValue right) => !(left == right);

		#region ToPrimitives

		/// <summary>
		/// Gives back the raw text, which may be null.
		/// </summary>
		public static implicit operator String(MetaValue value) => value.Value;

		/// <summary>
		/// These conversions go through the invariant-culture constructors, so assigning 2.5 stores
		/// "2.5".
		/// </summary>
		public static implicit operator MetaValue(Boolean value) => new MetaValue(value);

		public static implicit operator MetaValue(Char value) => new MetaValue(value);

		public static implicit operator MetaValue(SByte value) => new MetaValue(value);

		public static implicit operator MetaValue(Byte value) => new MetaValue(value);

		public static implicit operator MetaValue(Int16 value) => new MetaValue(value);

		public static implicit operator MetaValue(UInt16 value) => new MetaValue(value);

		public static implicit operator MetaValue(Int32 value) => new MetaValue(value);

		public static implicit operator MetaValue(UInt32 value) => new MetaValue(value);

		public static implicit operator MetaValue(Int64 value) => new MetaValue(value);

		public static implicit operator MetaValue(UInt64 value) => new MetaValue(value);

		public static implicit operator MetaValue(Single value) => new MetaValue(value);

		public static implicit operator MetaValue(Double value) => new MetaValue(value);

		public static implicit operator MetaValue(Decimal value) => new MetaValue(value);

		public static implicit operator MetaValue(DateTime value) => new MetaValue(value);

		public static implicit operator MetaValue(String value) => new MetaValue(value);

		#endregion /ToPrimitives

		#endregion /Framework
		#endregion /Methods

		#region Interfaces

		#region System.ICloneable

		/// <summary>
		/// Returns the struct boxed, which is a copy of it. The copy holds the same string
		/// reference.
		/// </summary>
		Object ICloneable.Clone() => this;

		#endregion /System.ICloneable

		#region System.IConvertible

		/// <summary>
		/// These overloads pass the invariant culture, the same culture the value constructors
		/// write with, so stored text parses back the same on any machine.
		/// </summary>
		public Boolean ToBoolean() => ToBoolean(null);

		public Byte ToByte() => ToByte(CultureInfo.InvariantCulture);

		/// <summary>
		/// Passes no culture because Char.Parse, like Boolean.Parse, takes none.
		/// </summary>
		public Char ToChar() => ToChar(null);

		public DateTime ToDateTime() => ToDateTime(CultureInfo.InvariantCulture);

		public Decimal ToDecimal() => ToDecimal(CultureInfo.InvariantCulture);

		public Double ToDouble() => ToDouble(CultureInfo.InvariantCulture);

		public Int16 ToInt16() => ToInt16(CultureInfo.InvariantCulture);

		public Int32 ToInt32() => ToInt32(CultureInfo.InvariantCulture);

		public Int64 ToInt64() => ToInt64(CultureInfo.InvariantCulture);

		public SByte ToSByte() => ToSByte(CultureInfo.InvariantCulture);

		public Single ToSingle() => ToSingle(CultureInfo.InvariantCulture);

		/// <summary>
		/// Returns null for the null state, unlike ToNotNullString.
		/// </summary>
		public override String ToString() => ToString((IFormatProvider)null);

		public String ToNotNullString() => ToNotNullString(null);

		public UInt16 ToUInt16() => ToUInt16(CultureInfo.InvariantCulture);

		public UInt32 ToUInt32() => ToUInt32(CultureInfo.InvariantCulture);

		public UInt64 ToUInt64() => ToUInt64(CultureInfo.InvariantCulture);

		public Object ToType(Type conversionType) => ToType(conversionType, CultureInfo.InvariantCulture);

		#region Formats

		/// <summary>
		/// Reports Empty for the null state and String otherwise, because the stored form is always
		/// text.
		/// </summary>
		TypeCode IConvertible.GetTypeCode()
			=> (IsNull ? TypeCode.Empty : TypeCode.String);

		/// <summary>
		/// The provider is not used. Boolean.Parse accepts "True" or "False" in any letter case,
		/// with surrounding white space allowed, and throws on anything else.
		/// </summary>
		public Boolean ToBoolean(IFormatProvider provider)
			=> Boolean.Parse(Value);

		/// <summary>
		/// These Parse calls throw on a null Value, on text that does not match the provider's
		/// number format, and on numbers outside the target type's range, for example "300" for
		/// Byte.
		/// </summary>
		public Byte ToByte(IFormatProvider provider)
			=> Byte.Parse(Value, provider);

		public Char ToChar(IFormatProvider provider)
			=> Char.Parse(Value);

		public DateTime ToDateTime(IFormatProvider provider)
			=> DateTime.Parse(Value, provider);

		public Decimal ToDecimal(IFormatProvider provider)
			=> Decimal.Parse(Value, provider);

		public Double ToDouble(IFormatProvider provider)
			=> Double.Parse(Value, provider);

		public Int16 ToInt16(IFormatProvider provider)
			=> Int16.Parse(Value, provider);

		public Int32 ToInt32(IFormatProvider provider)
			=> Int32.Parse(Value, provider);

		public Int64 ToInt64(IFormatProvider provider)
			=> Int64.Parse(Value, provider);

		public SByte ToSByte(IFormatProvider provider)
			=> SByte.Parse(Value, provider);

		public Single ToSingle(IFormatProvider provider)
			=> Single.Parse(Value, provider);

		/// <summary>
		/// Returns the stored text as is, or null in the null state.
		/// </summary>
		public String ToString(IFormatProvider provider)
			=> Value?.ToString(provider);

		/// <summary>
		/// Use this where a missing value is an error: it throws instead of returning null.
		/// </summary>
		public String ToNotNullString(IFormatProvider provider)
		{
			var result = ToString(provider);

			if (result == null) throw new InvalidOperationException("Value is null.");

			return result;
		}

		public UInt16 ToUInt16(IFormatProvider provider)
			=> UInt16.Parse(Value, provider);

		public UInt32 ToUInt32(IFormatProvider provider)
			=> UInt32.Parse(Value, provider);

		public UInt64 ToUInt64(IFormatProvider provider)
			=> UInt64.Parse(Value, provider);

		/// <summary>
		/// Conversion starts from the stored string, so conversionType has to be a type that String
		/// can be converted to.
		/// </summary>
		public Object ToType(Type conversionType, IFormatProvider provider)
			=> Convert.ChangeType(Value, conversionType, provider);

		#endregion /Formats
		#endregion /System.IConvertible
		#region System.IComparable

		/// <summary>
		/// Ordinal order puts a null Value before any text. Numbers compare as text, so "10" sorts
		/// before "9".
		/// </summary>
		public Int32 CompareTo(MetaValue value)
			=> String.CompareOrdinal(Value, value.Value);

		/// <summary>
		/// Also accepts a plain string, compared ordinally against Value.
		/// </summary>
		public Int32 CompareTo(Object obj)
		{
			if (obj is MetaValue value) return CompareTo(value);

			if (obj is String str) return String.CompareOrdinal(Value, str);

			// Null and every type other than MetaValue and String end up here.
			throw new ArgumentException("Invalid type.", nameof(obj));
		}

		#endregion /System.IComparable
		#endregion /Interfaces
	}
}
