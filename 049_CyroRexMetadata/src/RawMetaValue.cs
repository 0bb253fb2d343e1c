/*
 * Holds one metadata value as immutable text that may be null. Numbers, characters, booleans and
 * DateTime values are turned into text when the value is built, using the invariant culture unless
 * a provider is given. The IConvertible members parse that text back, so a value only round-trips
 * when both sides use compatible cultures. Equality, hashing and ordering all compare the text
 * ordinally, and a null value counts as its own value. Create and Deserialize move other objects
 * in and out of the text through an ISerializer<T>, using in-memory string writers and readers.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using CyroRex.Metadata.Serialization;
using CyroRex.Metadata.Serialization.Json;

namespace CyroRex.Metadata
{
    /// <summary>
    /// The debugger shows the stored text, which makes a null value easy to tell apart from an
    /// empty one.
    /// </summary>
    [DebuggerDisplay("{Value}")]
    public struct RawMetaValue
        : IMetaValue, ICloneable, IConvertible, IComparable, IEquatable<RawMetaValue>, IComparable<RawMetaValue>
    {
        /// <summary>
        /// Every typed constructor boxes its argument as IConvertible and falls back to the
        /// invariant culture. For example, 1.5 is stored as "1.5" whatever the thread culture is.
        /// </summary>
        public RawMetaValue(bool value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(char value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(sbyte value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(byte value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(short value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(ushort value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(int value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(uint value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(long value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(ulong value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(float value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(double value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(decimal value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        public RawMetaValue(DateTime value, IFormatProvider format = null)
            : this((IConvertible) value, format ?? CultureInfo.InvariantCulture)
        {
        }

        /// <summary>
        /// Only the typed constructors reach this one. A null value leaves Value null, and a null
        /// provider makes the boxed value format with the current culture.
        /// </summary>
        internal RawMetaValue(IConvertible value, IFormatProvider formatProvider = null)
        {
            Value = value?.ToString(formatProvider);
        }

        public RawMetaValue(string value)
        {
            // Nulls will be accepted
            Value = value;
        }

        /// <summary>
        /// Copying the single Value property is enough to copy the whole struct, because it holds
        /// no other state.
        /// </summary>
        public RawMetaValue(RawMetaValue value)
        {
            Value = value.Value;
        }

        /// <summary>
        /// This is the only state the struct holds. It is read-only, so a copy can never drift from
        /// its source.
        /// </summary>
        public string Value { get; }

        public bool IsNull => Value == null;

        /// <summary>
        /// This is never assigned, so it is the default struct: Value is null and IsNull is true.
        /// </summary>
        public static RawMetaValue Null { get; }

        /// <summary>
        /// Value cannot change after construction, so a copy of the text is all the clone needs.
        /// </summary>
        public RawMetaValue DeepClone()
        {
            // Immutable
            return new(this);
        }

        /// <summary>
        /// This agrees with the ordinal Equals: equal non-null texts hash the same, and every null
        /// value hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            return StringComparer.Ordinal.GetHashCode(Value);
        }

        /// <summary>
        /// Only a boxed RawMetaValue can be equal; a plain string gives false here, even though
        /// CompareTo(object) accepts strings.
        /// </summary>
        public override bool Equals([NotNullWhen(true)] object obj)
        {
            if (obj is RawMetaValue)
            {
                RawMetaValue convertible = (RawMetaValue) obj;
                return Equals(convertible);
            }

            return false;
        }

        public bool Equals(RawMetaValue other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "a" and "A" differ. Two null values are
        /// equal, and null never equals "".
        /// </summary>
        public static bool Equals(RawMetaValue first, RawMetaValue second)
        {
            return StringComparer.Ordinal.Equals(first.Value, second.Value);
        }

        /// <summary>
        /// The operators route through Equals, so they follow the same ordinal, null-aware rule.
        /// </summary>
        public static bool operator ==(RawMetaValue left, RawMetaValue right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RawMetaValue left, RawMetaValue right)
        {
            return !(left == right);
        }

        /// <summary>
        /// A null value converts to a null string rather than to "".
        /// </summary>
        public static implicit operator string(RawMetaValue value)
        {
            // Can be null
            return value.Value;
        }

        /// <summary>
        /// Each implicit conversion calls the typed constructor without a provider, so the text is
        /// always formatted with the invariant culture.
        /// </summary>
        public static implicit operator RawMetaValue(bool value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(char value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(sbyte value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(byte value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(short value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(ushort value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(int value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(uint value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(long value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(ulong value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(float value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(double value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(decimal value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(DateTime value)
        {
            return new(value);
        }

        public static implicit operator RawMetaValue(string value)
        {
            // Nulls will be accepted in constructor as well
            return new(value);
        }

        /// <summary>
        /// The boxed struct is returned as it is, because nothing in it can be changed.
        /// </summary>
        object ICloneable.Clone()
        {
            return this; // Immutable
        }

        /// <summary>
        /// The parameterless conversions other than ToDouble pass a null provider, so each such
        /// Parse call formats with the current culture. ToDouble parses with the invariant culture.
        /// </summary>
        public bool ToBoolean()
        {
            return ToBoolean(null);
        }

        public byte ToByte()
        {
            return ToByte(null);
        }

        public char ToChar()
        {
            return ToChar(null);
        }

        public DateTime ToDateTime()
        {
            return ToDateTime(null);
        }

        public decimal ToDecimal()
        {
            return ToDecimal(null);
        }

        /// <summary>
        /// This is the only parameterless conversion that does not pass null. A value built with a
        /// culture whose decimal separator is a comma may therefore not parse back to the same
        /// number here.
        /// </summary>
        public double ToDouble()
        {
            return ToDouble(CultureInfo.InvariantCulture);
        }

        public short ToInt16()
        {
            return ToInt16(null);
        }

        public int ToInt32()
        {
            return ToInt32(null);
        }

        public long ToInt64()
        {
            return ToInt64(null);
        }

        public sbyte ToSByte()
        {
            return ToSByte(null);
        }

        public float ToSingle()
        {
            return ToSingle(null);
        }

        public override string ToString()
        {
            return ToString(null);
        }

        public ushort ToUInt16()
        {
            return ToUInt16(null);
        }

        public uint ToUInt32()
        {
            return ToUInt32(null);
        }

        public ulong ToUInt64()
        {
            return ToUInt64(null);
        }

        public object ToType(Type conversionType)
        {
            return ToType(conversionType, null);
        }

        /// <summary>
        /// This wraps the Newtonsoft serializer in the library's JsonSerializer&lt;T&gt; and
        /// captures everything it writes as the stored text.
        /// </summary>
        public static RawMetaValue Create<T>(T value, JsonSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // The wrapper is created on each call, so no state is shared between calls.
            ISerializer<T> textSerializer = new JsonSerializer<T>(serializer);

            using (StringWriter writer = new())
            {
                textSerializer.Serialize(writer, value);

                string textValue = writer.ToString();

                return new(textValue);
            }
        }

        /// <summary>
        /// Whatever the serializer writes becomes Value as it is, with no trimming or validation.
        /// </summary>
        public static RawMetaValue Create<T>(T value, ISerializer<T> serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            using (StringWriter writer = new())
            {
                serializer.Serialize(writer, value);

                string textValue = writer.ToString();

                return new(textValue);
            }
        }

        /// <summary>
        /// This undoes Create: the stored text is fed to the serializer through a StringReader.
        /// </summary>
        public T Deserialize<T>(ISerializer<T> serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // A null value gives default(T) without calling the serializer, for example null for
            // reference types or 0 for int.
            if (IsNull)
            {
                return default;
            }

            using StringReader reader = new(((IConvertible) this).ToNotNullString(null));
            return serializer.Deserialize(reader);
        }

        /// <summary>
        /// A null value reports Empty rather than String, so callers that switch on the type code
        /// can tell a missing value apart from text.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return IsNull ? TypeCode.Empty : TypeCode.String;
        }

        /// <summary>
        /// The provider is ignored because bool.Parse takes none. Only "True" or "False" in any
        /// letter case, with surrounding white space allowed, succeed. A null Value throws.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider = null)
        {
            // Returns bool
            return bool.Parse(Value);
        }

        public byte ToByte(IFormatProvider provider)
        {
            // Returns byte
            return byte.Parse(Value, provider);
        }

        /// <summary>
        /// The provider is ignored. The text must be exactly one character, so "ab" or "" throws a
        /// FormatException.
        /// </summary>
        public char ToChar(IFormatProvider provider)
        {
            // Returns char
            return char.Parse(Value);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            // Returns DateTime
            return DateTime.Parse(Value, provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            // Returns decimal
            return decimal.Parse(Value, provider);
        }

        /// <summary>
        /// The numeric Parse calls throw on a null Value, on text that does not fit the provider's
        /// number format, and on values out of range for the type.
        /// </summary>
        public double ToDouble(IFormatProvider provider)
        {
            // Returns double
            return double.Parse(Value, provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            // Returns int16
            return short.Parse(Value, provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            // Returns int32
            return int.Parse(Value, provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            // Returns int64
            return long.Parse(Value, provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            // Returns sbyte
            return sbyte.Parse(Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            // Returns float
            return float.Parse(Value, provider);
        }

        /// <summary>
        /// string.ToString(provider) returns the same string, so this yields Value or null,
        /// whatever the provider is.
        /// </summary>
        public string ToString(IFormatProvider provider) => Value?.ToString(provider);

        public ushort ToUInt16(IFormatProvider provider)
        {
            // Returns uint16
            return ushort.Parse(Value, provider);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            // Returns uint32
            return uint.Parse(Value, provider);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            // Returns uint64
            return ulong.Parse(Value, provider);
        }

        /// <summary>
        /// The text is passed to Convert.ChangeType, so the conversion follows string's own
        /// IConvertible rules rather than the Parse calls above.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Returns type
            return Convert.ChangeType(Value, conversionType, provider);
        }

        /// <summary>
        /// This is ordinal order: a null value sorts before any text, two nulls compare as 0, and
        /// "B" sorts before "a" because 'B' is 66 and 'a' is 97.
        /// </summary>
        public int CompareTo(RawMetaValue value)
        {
            // Allows nulls
            return string.CompareOrdinal(Value, value.Value);
        }

        /// <summary>
        /// Both a RawMetaValue and a raw string are accepted, and both use the same ordinal order.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is RawMetaValue)
            {
                RawMetaValue convertible = (RawMetaValue) obj;
                return CompareTo(convertible);
            }

            if (obj is string)
            {
                string value = (string) obj;
                return String.CompareOrdinal(Value, value);
            }

            // Any other type, including a null obj, ends up here, because neither type test
            // matches null.
            throw new ArgumentException(@"Invalid type.", nameof(obj));
        }
    }
}
