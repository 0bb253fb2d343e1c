/*
 * Wraps a single primitive value as one of five kinds (null, boolean, integer, decimal or string)
 * and keeps it in one normalized CLR form per kind. Every typed constructor funnels into the
 * internal IConvertible constructor. That constructor records the incoming TypeCode, maps it to a
 * MetaValueType, and converts the value to that kind's storage type (long, decimal, bool or
 * string). Equality and hashing look only at Type and the normalized Value, so an int 5 and a long
 * 5 are equal, while TypeCode still reports the original code. Serialize and Deserialize
 * round-trip the value through a "letter:text" string, and the generic Create and Deserialize
 * methods carry arbitrary objects as serialized string values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CommunityToolkit.Diagnostics;
using CyroRex.Metadata.Serialization;
using CyroRex.Metadata.Serialization.Json;
using Newtonsoft.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace CyroRex.Metadata
{
	[DebuggerDisplay("{Value} ({Type})")]
	public struct MetaValue : IMetaValue, ICloneable, IConvertible, IComparable, IEquatable<MetaValue>, IComparable<MetaValue>
	{
		#region Construction

		/// <summary>
		/// Copies the three properties as they are, with no reconversion; DeepClone relies on this.
		/// </summary>
		public MetaValue(MetaValue value)
		{
			this.Type = value.Type;
			this.Value = value.Value;
			this.TypeCode = value.TypeCode;
		}

		/// <summary>
		/// Like the other numeric constructors, it casts to IConvertible so the internal
		/// constructor does the type mapping; the nullable overloads box a null nullable to null,
		/// which yields a Null value.
		/// </summary>
		public MetaValue(bool value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		public MetaValue(bool? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(sbyte value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(byte value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(short value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(ushort value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(int value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(uint value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(long value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(ulong value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(sbyte? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(byte? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(short? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(ushort? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(int? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(uint? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(long? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(ulong? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(float value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(double value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(decimal value, IFormatProvider? format = null)
			: this((IConvertible)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(float? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(double? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MetaValue"/> struct.</summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		public MetaValue(decimal? value, IFormatProvider? format = null)
			: this((IConvertible?)value, format)
		{
		}

		/// <summary>
		/// A char becomes a one-character string, so both Type and TypeCode end up as String rather
		/// than Char.
		/// </summary>
		public MetaValue(char value)
			: this(string.Format("{0}", value))
		{
		}

		/// <summary>
		/// Builds the string itself and calls the internal constructor directly, so a null char
		/// gives Null instead of reaching the null check in the string constructor.
		/// </summary>
		public MetaValue(char? value)
			: this((IConvertible?)(value == null ? null : string.Format("{0}", value)))
		{
		}

		public MetaValue(string value)
			: this((IConvertible?)value)
		{
			// The chained constructor has already run with null at this point, so the check
			// rejects null after the fact; callers holding a possibly-null string should use
			// FromNullableString.
			if (value == null) throw new ArgumentNullException(nameof(value));
		}

		/// <summary>
		/// Unless a format is given, the invariant culture is used for normalization. For example,
		/// a float 1.5f has TypeCode Single, maps to Decimal, and is stored as the decimal 1.5. A
		/// TypeCode with no mapping, such as DateTime or Object, throws NotSupportedException from
		/// GetMetaValueType.
		/// </summary>
		internal MetaValue(IConvertible? convertible, IFormatProvider? format = null)
		{
			this.TypeCode = convertible?.GetTypeCode() ?? TypeCode.Empty;
			this.Type = GetMetaValueType(this.TypeCode);
			this.Value = NormalizeValue(convertible, format ?? CultureInfo.InvariantCulture);
		}

		#endregion

		public MetaValueType Type { get; }

		/// <summary>
		/// Has Type Null, TypeCode Empty and a null Value.
		/// </summary>
		public static MetaValue Null { get; } = new MetaValue((IConvertible?)null);

		public TypeCode TypeCode { get; }

		public object? Value { get; }

		public bool IsNull => this.Type == MetaValueType.Null;

		#region Equality

		public MetaValue DeepClone() => new MetaValue(this);

		/// <summary>
		/// TypeCode is left out so the hash stays consistent with Equals, which also ignores it.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCode.Combine(this.Type, this.Value);
		}
		
		public override bool Equals(object? obj)
		{
			if (obj is MetaValue other)
				return this.Equals(other);

			return false;
		}

		public bool Equals(MetaValue other)
		{
			return MetaValue.Equals(this, other);
		}

		public static bool Equals(MetaValue first, MetaValue second)
		{
			// The kinds must match before values are compared, so the Integer 1 and the Decimal 1
			// are not equal even though they are numerically the same.
			return first.Type == second.Type && MetaValue.Equals(first.Type, first.Value, second.Value);
		}

		private static bool Equals(MetaValueType metaValueType, object? first, object? second)
		{
			// The comparer is picked by kind so that boxed values are compared by content;
			// comparing boxed objects with == would only compare references.
			var comparer = GetComparer(metaValueType);
			return comparer.Equals(first, second);
		}
		
		/// <summary>
		/// Gives the storage type for each kind; this must stay in step with GetMetaValueType and
		/// GetComparer, or normalized values would not match their comparer.
		/// </summary>
		private static Type GetType(MetaValueType type)
		{
			return type switch
			{
				MetaValueType.Null => typeof(object),
				MetaValueType.Boolean => typeof(bool),
				MetaValueType.Integer => typeof(long),
				MetaValueType.Decimal => typeof(decimal),
				MetaValueType.String => typeof(string),
				_ => throw new NotSupportedException(),
			};
		}

		/// <summary>
		/// Recomputes the kind from the value's own TypeCode and converts with IConvertible.ToType.
		/// A null input returns null. A ulong above long.MaxValue, or a NaN or infinite double
		/// headed for decimal, fails here with an OverflowException.
		/// </summary>
		private static object? NormalizeValue(IConvertible? value, IFormatProvider? format = null)
		{
			var type = MetaValue.GetType(MetaValue.GetMetaValueType(value?.GetTypeCode() ?? TypeCode.Empty));
			return value?.ToType(type, format);
		}

		#region Comparer

		/// <summary>
		/// Each comparer's element type matches the storage type from GetType. Boxed values
		/// therefore unbox correctly in the non-generic Equals.
		/// </summary>
		private static IEqualityComparer GetComparer(MetaValueType metaValueType)
		{
			return metaValueType switch
			{
				MetaValueType.Null => ReferenceEqualityComparer.Instance,
				MetaValueType.Boolean => EqualityComparer<bool>.Default,
				MetaValueType.Integer => EqualityComparer<long>.Default,
				MetaValueType.String => EqualityComparer<string>.Default,
				MetaValueType.Decimal => EqualityComparer<decimal>.Default,
				_ => throw new NotSupportedException(),
			};
		}

		/// <summary>
		/// Used only for the Null kind, where both values are null, so x == y on two nulls is true.
		/// </summary>
		private class ReferenceEqualityComparer : IEqualityComparer
		{
			public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();

			public bool Equals(object? x, object? y)
			{
				return x == y;
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}

		#endregion

		#region Operators

		public static bool operator ==(MetaValue left, MetaValue right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(MetaValue left, MetaValue right)
		{
			return !(left == right);
		}

		#endregion

		#endregion

		#region ICloneable

		/// <summary>
		/// Returns the struct boxed; because every property is get-only, the box behaves as an
		/// independent copy.
		/// </summary>
		object ICloneable.Clone()
		{
			return this;
		}

		#endregion

		#region IConvertible

		/// <summary>
		/// Each parameterless overload passes a null provider, which makes Convert use the current
		/// culture rather than the invariant one used during construction.
		/// </summary>
		public bool ToBoolean() => this.ToBoolean(null);

		public byte ToByte() => this.ToByte(null);

		public char ToChar() => this.ToChar(null);

		public DateTime ToDateTime() => this.ToDateTime(null);

		public decimal ToDecimal() => this.ToDecimal(null);

		public double ToDouble() => this.ToDouble(null);

		public short ToInt16() => this.ToInt16(null);

		public int ToInt32() => this.ToInt32(null);

		public long ToInt64() => this.ToInt64(null);

		public sbyte ToSByte() => this.ToSByte(null);

		public float ToSingle() => this.ToSingle(null);

		public override string ToString() => this.ToString(null);

		public ushort ToUInt16() => this.ToUInt16(null);

		public uint ToUInt32() => this.ToUInt32(null);

		public ulong ToUInt64() => this.ToUInt64(null);

		public object? ToType(Type conversionType) => this.ToType(conversionType, null);

		#endregion

		#region IConvertible

		/// <summary>
		/// Reports the TypeCode recorded at construction. An int therefore reports Int32 even
		/// though Value holds a long.
		/// </summary>
		TypeCode IConvertible.GetTypeCode() => this.TypeCode;

		/// <summary>
		/// These conversions work on the normalized Value, so a Null value yields Convert's result
		/// for a null object, such as false or 0, rather than throwing.
		/// </summary>
		public bool ToBoolean(IFormatProvider? provider) => Convert.ToBoolean(this.Value, provider);

		public byte ToByte(IFormatProvider? provider) => Convert.ToByte(this.Value, provider);

		public char ToChar(IFormatProvider? provider) => Convert.ToChar(this.Value, provider);

		public DateTime ToDateTime(IFormatProvider? provider) => Convert.ToDateTime(this.Value, provider);

		public decimal ToDecimal(IFormatProvider? provider) => Convert.ToDecimal(this.Value, provider);

		public double ToDouble(IFormatProvider? provider) => Convert.ToDouble(this.Value, provider);

		public short ToInt16(IFormatProvider? provider) => Convert.ToInt16(this.Value, provider);

		public int ToInt32(IFormatProvider? provider) => Convert.ToInt32(this.Value, provider);

		public long ToInt64(IFormatProvider? provider) => Convert.ToInt64(this.Value, provider);

		public sbyte ToSByte(IFormatProvider? provider) => Convert.ToSByte(this.Value, provider);

		public float ToSingle(IFormatProvider? provider) => Convert.ToSingle(this.Value, provider);

		/// <summary>
		/// Returns null for a null Value instead of the empty string that Convert.ToString would
		/// give; the ToString override inherits this.
		/// </summary>
		[return: MaybeNull]
		public string ToString(IFormatProvider? provider)
		{
			if (this.Value == null)
				return null;

			return Convert.ToString(this.Value, provider);
		}

		public ushort ToUInt16(IFormatProvider? provider) => Convert.ToUInt16(this.Value, provider);

		public uint ToUInt32(IFormatProvider? provider) => Convert.ToUInt32(this.Value, provider);

		public ulong ToUInt64(IFormatProvider? provider) => Convert.ToUInt64(this.Value, provider);

		/// <summary>
		/// With a null Value and a value-type target, Convert.ChangeType throws
		/// InvalidCastException.
		/// </summary>
		public object? ToType(Type conversionType, IFormatProvider? provider)
		{
			return Convert.ChangeType(this.Value, conversionType, provider);
		}

		/// <summary>
		/// Collapses the primitive TypeCodes into the five kinds. All eight integer codes become
		/// Integer, and Single, Double and Decimal become Decimal.
		/// </summary>
		private static MetaValueType GetMetaValueType(TypeCode typeCode)
		{
			return typeCode switch
			{
				TypeCode.Empty or TypeCode.DBNull => MetaValueType.Null,
				TypeCode.Boolean => MetaValueType.Boolean,
				TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32 or TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64 => MetaValueType.Integer,
				TypeCode.Single or TypeCode.Double or TypeCode.Decimal => MetaValueType.Decimal,
				TypeCode.Char or TypeCode.String => MetaValueType.String,
				_ => throw new NotSupportedException(),
			};
		}

		#endregion
		#region Implicit converters

		/// <summary>
		/// Float, double and char have no implicit conversion and must go through their
		/// constructors.
		/// </summary>
		public static implicit operator MetaValue(bool value) => new MetaValue(value);
		public static implicit operator MetaValue(sbyte value) => new MetaValue(value);
		public static implicit operator MetaValue(byte value) => new MetaValue(value);
		public static implicit operator MetaValue(short value) => new MetaValue(value);
		public static implicit operator MetaValue(ushort value) => new MetaValue(value);
		public static implicit operator MetaValue(int value) => new MetaValue(value);
		public static implicit operator MetaValue(uint value) => new MetaValue(value);
		public static implicit operator MetaValue(long value) => new MetaValue(value);
		public static implicit operator MetaValue(ulong value) => new MetaValue(value);
		public static implicit operator MetaValue(decimal value) => new MetaValue(value);
		/// <summary>
		/// Routing through FromNullableString lets a null string convert to Null without throwing.
		/// </summary>
		public static implicit operator MetaValue(string value) => MetaValue.FromNullableString(value);

		public static MetaValue FromNullableString(string value) => value != null ? new MetaValue(value) : MetaValue.Null;

		#endregion
		#region Serialization

		/// <summary>
		/// Passes a null provider, so numbers are formatted with the current culture.
		/// </summary>
		public string Serialize() => this.Serialize(null);

		/// <summary>
		/// Returns null for Null, so an "n:" prefix is never produced by this method. For example,
		/// the decimal 12.5 gives "d:12.5" under the invariant culture and "d:12,5" under a culture
		/// that uses a comma as the decimal separator.
		/// </summary>
		public string? Serialize(IFormatProvider? formatProvider)
		{
			if (this.IsNull)
				return null;

			var typeFormat = MetaValue.Serialize(this.Type);
			var format = this.ToString(formatProvider);

			return $"{typeFormat}:{format}";
		}

		public static MetaValue Deserialize(string? value)
		{
			return MetaValue.Deserialize(value, null);
		}

		/// <summary>
		/// A string round-trips only when it is parsed with the same provider that formatted it; a
		/// null provider means the current culture.
		/// </summary>
		public static MetaValue Deserialize(string? value, IFormatProvider? formatProvider)
		{
			if (value == null)
				return MetaValue.Null;

			// The pattern requires exactly one word character, a colon, then everything up to the
			// true end of input; Singleline lets the rest span newlines.
			var match = Regex.Match(value, @"^(\w{1}):(.*)\z", RegexOptions.Singleline);
			if (match.Success)
			{
				var typeChar = match.Groups[1].Value[0];
				var valueString = match.Groups[2].Value;

				// Example traces: "i:42" gives Integer 42, "s:" gives an empty String, "n:" gives
				// Null, while "x:1", "b:maybe" or "n:abc" fall through and are kept whole as a
				// String. A raw string without a prefix, such as "hello", also comes back as a
				// String.
				if (MetaValue.TryDeserialize(typeChar, out var type))
				{
					switch (type)
					{
						// When clauses run in order, so a Boolean, Decimal or Integer prefix whose
						// text fails to parse skips its first case and reaches the break below.
						case MetaValueType.Boolean when bool.TryParse(valueString, out var x):
							return new MetaValue(x);
						// NumberStyles.Any also accepts signs, currency symbols, thousands
						// separators and exponents in the text.
						case MetaValueType.Decimal when decimal.TryParse(valueString, NumberStyles.Any, formatProvider, out var x):
							return new MetaValue(x);
						case MetaValueType.Integer when long.TryParse(valueString, NumberStyles.Any, formatProvider, out var x):
							return new MetaValue(x);
						case MetaValueType.String:
							return MetaValue.FromNullableString(valueString);
						case MetaValueType.Null when string.IsNullOrEmpty(valueString):
							return MetaValue.Null;
						// A recognised letter whose text did not parse breaks out here, and the
						// whole input, prefix included, becomes a String.
						case MetaValueType.Boolean:
						case MetaValueType.Decimal:
						case MetaValueType.Integer:
						case MetaValueType.Null:
							break;
						default:
							throw new NotSupportedException();
					}
				}
			}

			return MetaValue.FromNullableString(value);
		}

		/// <summary>
		/// The letters here must mirror Serialize(MetaValueType) exactly, or serialized values will
		/// no longer read back as their kind.
		/// </summary>
		private static bool TryDeserialize(char c, out MetaValueType? type)
		{
			switch (c)
			{
				case 'b':
					type = MetaValueType.Boolean;
					break;
				case 'd':
					type = MetaValueType.Decimal;
					break;
				case 'i':
					type = MetaValueType.Integer;
					break;
				case 'n':
					type = MetaValueType.Null;
					break;
				case 's':
					type = MetaValueType.String;
					break;
				default:
					type = null;
					return false;
			}

			return true;
		}

		private static char Serialize(MetaValueType type)
		{
			return type switch
			{
				MetaValueType.Boolean => 'b',
				MetaValueType.Decimal => 'd',
				MetaValueType.Integer => 'i',
				MetaValueType.Null => 'n',
				MetaValueType.String => 's',
				_ => throw new NotSupportedException(),
			};
		}

		/// <summary>
		/// Writes the value as JSON through the wrapped serializer and stores the text. The result
		/// is a String value, so Deserialize&lt;T&gt; can read it back.
		/// </summary>
		public static MetaValue Create<T>(T? value, JsonSerializer serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException(nameof(serializer));

			var jsonSerializer = new JsonSerializer<T>(serializer);
			using var stringWriter = new StringWriter();
			jsonSerializer.Serialize(stringWriter, value!);

			return MetaValue.FromNullableString(stringWriter.ToString());
		}

		/// <summary>
		/// Same as the JSON overload, but with a caller-supplied serializer; the same serializer
		/// type should be used to read the value back.
		/// </summary>
		public static MetaValue Create<T>(T? value, ISerializer<T> serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException(nameof(serializer));

			using var stringWriter = new StringWriter();
			serializer.Serialize(stringWriter, value!);

			return MetaValue.FromNullableString(stringWriter.ToString());
		}

		public T? Deserialize<T>(ISerializer<T> serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException(nameof(serializer));

			// Only String values hold serialized text. Null is accepted and yields default(T), and
			// any other kind throws.
			if (this.Type != MetaValueType.String && !this.IsNull)
				throw new InvalidOperationException($"Unable to deserialize meta value of type '{this.Type}'.");

			if (this.IsNull)
				return default;

			using var stringReader = new StringReader(this.ToNotNullString()!);
			return serializer.Deserialize(stringReader);
		}

		#endregion

		#region IComparable, IComparable<MetaValue>

		/// <summary>
		/// Delegates to Comparer.Default on the normalized values, so a null Value sorts before any
		/// non-null one. Mixing kinds, such as a long against a decimal, makes the long's CompareTo
		/// throw ArgumentException.
		/// </summary>
		public int CompareTo(MetaValue value) => Comparer.Default.Compare(this.Value, value.Value);

		public int CompareTo(object? obj)
		{
			// Anything that is not a MetaValue, including null, throws ArgumentException instead
			// of sorting first.
			if (obj is MetaValue x)
				return this.CompareTo(x);
			throw new ArgumentException("Invalid type.", nameof(obj));
		}

		#endregion
	}
}
