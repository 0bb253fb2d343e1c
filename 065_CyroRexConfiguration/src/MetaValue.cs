/*
 * Wraps one configuration value as a tagged value of kind Null, Boolean, Integer, Decimal or
 * String, keeping the original IConvertible next to its MetaValueType and TypeCode. Constructors
 * and implicit operators go through GetMetaValueType, which maps a TypeCode to a kind and rejects
 * floating-point, char, date and object codes. Equality, hashing and ordering widen every integer
 * width to decimal, so values of different CLR integer types agree. Serialize and Deserialize
 * convert between a value and text made of a one-letter kind prefix, a colon and the value, and
 * text that cannot be parsed becomes a plain String. Create and Deserialize<T> carry arbitrary
 * objects as serializer output held inside a String value.
 */
using Newtonsoft.Json;
using CyroRex.Configuration.Serializers;
using CyroRex.Configuration.Serializers.Json;
using System;
using CyroRex.Metadata;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace CyroRex.Configuration
{
    /// <summary>
    /// Instances are fixed once built: the three get-only properties are assigned only in the
    /// constructors, so the implicit operators, FromNullableString and Deserialize are the ways to
    /// get a different value.
    /// </summary>
    [DebuggerDisplay("{Value} ({Type})")]
    public struct MetaValue : IEquatable<MetaValue>, ICloneable, IConvertible, IComparable<MetaValue>, IComparable
    {
        #region Constructors

        /// <summary>
        /// Copies the three properties one by one, and DeepClone relies on it. Value is copied as a
        /// reference, so both instances point at the same wrapped object.
        /// </summary>
        public MetaValue(MetaValue value)
        {
            Type = value.Type;
            Value = value.Value;
            TypeCode = value.TypeCode;
        }

        /// <summary>
        /// Each public primitive constructor passes the value's own TypeCode, so a byte keeps
        /// TypeCode.Byte while its Type becomes Integer.
        /// </summary>
        public MetaValue(bool value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(sbyte value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(byte value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(short value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(ushort value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(int value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(uint value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(long value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(ulong value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(decimal value) : this(value.GetTypeCode(), value)
        {
        }

        public MetaValue(string value) : this(value.GetTypeCode(), value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
        }

        /// <summary>
        /// Reads the TypeCode from the value itself, so a double or DateTime passed here ends in
        /// NotSupportedException from GetMetaValueType.
        /// </summary>
        private MetaValue(IConvertible convertible) : this(convertible.GetTypeCode(), convertible)
        {
        }

        private MetaValue(TypeCode typeCode, IConvertible value) : this(GetMetaValueType(typeCode), typeCode, value)
        {
        }

        /// <summary>
        /// Assigns all three properties from explicit parts without consulting GetMetaValueType,
        /// which is how Null pairs its kind with a null Value.
        /// </summary>
        private MetaValue(
            MetaValueType type,
            TypeCode typeCode,
            IConvertible value)
        {
            Type = type;
            Value = value;
            TypeCode = typeCode;
        }

        #endregion

        #region Properties

        public MetaValueType Type { get; }
        public TypeCode TypeCode { get; }
        public IConvertible Value { get; }


        /// <summary>
        /// Decided by Type alone, not by whether Value is null.
        /// </summary>
        public bool IsNull => Type == MetaValueType.Null;

        /// <summary>
        /// Its TypeCode is default, which is TypeCode.Empty, and its Value is null. Serialize
        /// returns null for it, and Deserialize maps null or "n:" back to it.
        /// </summary>
        public static MetaValue Null { get; } = new MetaValue(MetaValueType.Null, default, null);

        #endregion

        #region Members

        /// <summary>
        /// Because the copy constructor takes the same Type, TypeCode and Value reference, the
        /// result always equals the original under Equals and CompareTo.
        /// </summary>
        public MetaValue DeepClone() => new MetaValue(this);

        #endregion

        #region IEquatable<MetaValue>

        /// <summary>
        /// Equality converts both values to the comparison type of Type, and this hash converts
        /// integers the same way.
        /// </summary>
        public override int GetHashCode()
        {
            // Example: (byte)5 and 5L both hash as (Integer, 5m), matching Equals. Decimal and
            // String values hash their boxed value directly, and Null hashes its null Value.
            return HashCode.Combine(Type, Type == MetaValueType.Integer ? Convert.ToDecimal(Value, CultureInfo.InvariantCulture) : Value);
        }

        public override bool Equals(object obj)
        {
            if (obj is MetaValue other)
            {
                return this.Equals(other);
            }
            return false;
        }

        public bool Equals(MetaValue other) => Equals(this, other);

        /// <summary>
        /// Different kinds never compare equal, so Integer 5 and Decimal 5m are unequal even though
        /// each side would be converted to decimal within its own kind.
        /// </summary>
        public static bool Equals(MetaValue first, MetaValue second)
        {
            return first.Type == second.Type
                && Equals(first.Type, first.Value, second.Value);
        }

        private static bool Equals(MetaValueType metaValueType, IConvertible first, IConvertible second)
        {
            // Every integer is compared as decimal, so new MetaValue((byte)5) equals new
            // MetaValue(5L).
            var equalityComparer = GetComparer(metaValueType, out var valueType);

            // Integer values are widened to decimal, which holds every long and ulong value
            // exactly.
            var convertedFirst = (first != null) ? first.ToType(valueType, CultureInfo.InvariantCulture) : null;
            var convertedSecond = (second != null) ? second.ToType(valueType, CultureInfo.InvariantCulture) : null;

            // For Null both converted values are null, so the reference comparer returns true. For
            // the other kinds the typed comparer compares the converted boxes by value.
            return equalityComparer.Equals(convertedFirst, convertedSecond);
        }

        /// <summary>
        /// Returns the comparer together with the CLR type that both sides are converted to, and
        /// Integer and Decimal share decimal. A kind missing from the switch throws
        /// NotImplementedException, so a new MetaValueType needs a case here.
        /// </summary>
        private static IEqualityComparer GetComparer(MetaValueType metaValueType, out Type valueType)
        {
            switch (metaValueType)
            {
                case MetaValueType.Null:
                    valueType = typeof(object);
                    return ReferenceEqualityComparer.Instance;
                case MetaValueType.Boolean:
                    valueType = typeof(bool);
                    return EqualityComparer<bool>.Default;
                case MetaValueType.Integer:
                    valueType = typeof(decimal);
                    return EqualityComparer<decimal>.Default;
                case MetaValueType.String:
                    valueType = typeof(string);
                    return EqualityComparer<string>.Default;
                case MetaValueType.Decimal:
                    valueType = typeof(decimal);
                    return EqualityComparer<decimal>.Default;
                default:
                    throw new NotImplementedException();
            }
        }

        public static bool operator ==(MetaValue left, MetaValue right) => left.Equals(right);

        public static bool operator !=(MetaValue left, MetaValue right) => !(left == right);

        #endregion

        #region ICloneable

        /// <summary>
        /// Returns this boxed, which copies the struct. The copy shares its Value reference with
        /// the original.
        /// </summary>
        object ICloneable.Clone() => this;

        #endregion

        #region IConvertible

        /// <summary>
        /// The parameterless conversions pass a null provider, which Convert treats as the current
        /// culture. ToInvariantString and ToNotNullInvariantString are the culture-independent
        /// forms.
        /// </summary>
        public bool ToBoolean() => ToBoolean(null);

        public byte ToByte() => ToByte(null);

        public char ToChar() => ToChar(null);

        public DateTime ToDateTime() => ToDateTime(null);

        public decimal ToDecimal() => ToDecimal(null);

        public double ToDouble() => ToDouble(null);

        public short ToInt16() => ToInt16(null);

        public int ToInt32() => ToInt32(null);

        public long ToInt64() => ToInt64(null);

        public sbyte ToSByte() => ToSByte(null);

        public float ToSingle() => ToSingle(null);

        /// <summary>
        /// This override therefore formats with the current culture, and for Null it returns null
        /// rather than an empty string.
        /// </summary>
        public override string ToString() => ToString(null);

        public string ToInvariantString() => ToString(CultureInfo.InvariantCulture);

        public string ToNotNullString() => ToNotNullString(null);

        public string ToNotNullInvariantString() => ToNotNullString(CultureInfo.InvariantCulture);

        public ushort ToUInt16() => ToUInt16(null);

        public uint ToUInt32() => ToUInt32(null);

        public ulong ToUInt64() => ToUInt64(null);

        public object ToType(Type conversionType) => ToType(conversionType, null);


        /// <summary>
        /// Reports the wrapped value's own code, for example TypeCode.Byte for a byte, rather than
        /// a code for MetaValue itself.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() => TypeCode;

        /// <summary>
        /// Each conversion hands the wrapped Value to Convert, so range checks and parsing come
        /// from Convert. For example, ToByte on Integer 300 throws OverflowException, and a String
        /// "12" is parsed to 12.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider) => Convert.ToBoolean(Value, provider);

        public byte ToByte(IFormatProvider provider) => Convert.ToByte(Value, provider);

        public char ToChar(IFormatProvider provider) => Convert.ToChar(Value, provider);

        public DateTime ToDateTime(IFormatProvider provider) => Convert.ToDateTime(Value, provider);

        public decimal ToDecimal(IFormatProvider provider) => Convert.ToDecimal(Value, provider);

        public double ToDouble(IFormatProvider provider) => Convert.ToDouble(Value, provider);

        public short ToInt16(IFormatProvider provider) => Convert.ToInt16(Value, provider);

        public int ToInt32(IFormatProvider provider) => Convert.ToInt32(Value, provider);

        public long ToInt64(IFormatProvider provider) => Convert.ToInt64(Value, provider);

        public sbyte ToSByte(IFormatProvider provider) => Convert.ToSByte(Value, provider);

        public float ToSingle(IFormatProvider provider) => Convert.ToSingle(Value, provider);

        [return: MaybeNull]
        public string ToString(IFormatProvider provider) => Value != null ? Convert.ToString(Value, provider) : null;

        /// <summary>
        /// Throws only for a null Value. An empty String value returns an empty string.
        /// </summary>
        public string ToNotNullString(IFormatProvider provider) => ToString(provider) ?? throw new InvalidOperationException("Value is null.");

        public ushort ToUInt16(IFormatProvider provider) => Convert.ToUInt16(Value, provider);

        public uint ToUInt32(IFormatProvider provider) => Convert.ToUInt32(Value, provider);

        public ulong ToUInt64(IFormatProvider provider) => Convert.ToUInt64(Value, provider);

        [return: MaybeNull]
        public object ToType(Type conversionType, IFormatProvider provider) => Convert.ChangeType(Value, conversionType, provider);

        #endregion

        /// <summary>
        /// All eight integer widths collapse to Integer. Char, Single, Double, DateTime, Object and
        /// DBNull throw NotSupportedException, and any other code throws NotImplementedException.
        /// </summary>
        private static MetaValueType GetMetaValueType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Empty:
                    return MetaValueType.Null;
                case TypeCode.Boolean:
                    return MetaValueType.Boolean;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return MetaValueType.Integer;
                case TypeCode.Decimal:
                    return MetaValueType.Decimal;
                case TypeCode.String:
                    return MetaValueType.String;
                case TypeCode.Object:
                case TypeCode.DBNull:
                case TypeCode.Char:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    throw new NotSupportedException();
                default:
                    throw new NotImplementedException();
            }
        }

        #region Operators

        /// <summary>
        /// These let literals stand where a MetaValue is expected, for example MetaValue v = 5
        /// gives Integer with TypeCode.Int32.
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
        /// Strings go through FromNullableString, so a null string becomes Null instead of reaching
        /// the string constructor.
        /// </summary>
        public static implicit operator MetaValue(string value) => FromNullableString(value);

        #endregion

        #region Convert

        /// <summary>
        /// A null input gives MetaValue.Null. Any other string, including an empty one, gives a
        /// String value.
        /// </summary>
        public static MetaValue FromNullableString(string value)
        {
            return value != null
                ? new MetaValue(value)
                : Null;
        }

        public string Serialize() => Serialize(null);

        /// <summary>
        /// Null yields null instead of "n:". Examples: Integer 5 gives "i:5" and true gives
        /// "b:True". Decimal 1.5 under a culture with a comma separator gives "d:1,5", so
        /// Deserialize must be given the same provider to read it back.
        /// </summary>
        public string Serialize(IFormatProvider formatProvider)
        {
            if (IsNull)
            {
                return null;
            }

            var typeChar = Serialize(Type);
            var stringValue = ToString(formatProvider);
            return $"{typeChar}:{stringValue}";
        }

        public static MetaValue Deserialize(string @value) => Deserialize(@value, null);

        public static MetaValue Deserialize(string @value, IFormatProvider formatProvider)
        {
            if (value is null)
            {
                return Null;
            }

            // One word character, a colon, then the rest. The rest may span several lines and
            // keeps any trailing line break.
            var regex = new Regex("^(\\w{1}):(.*)\\z", RegexOptions.Singleline);
            var match = regex.Match(value);
            // Text that does not match, such as "hello" or "ab:1", skips typed parsing and is
            // returned whole as a String by the final return.
            if (match.Success)
            {
                var typeChar = match.Groups[1].Value[0];
                var valueString = match.Groups[2].Value;
                // An unknown prefix such as "x:1" also falls through to the whole-text String
                // result.
                if (TryDeserialize(typeChar, out var type))
                {
                    // Compiler cannot understand is type HasValue.
                    switch (type ?? throw new InvalidOperationException())
                    {
                        case MetaValueType.Boolean:
                            {
                                // bool.TryParse ignores case, so "b:True" and "b:false" both
                                // parse, while "b:yes" ends as the String "b:yes".
                                if (bool.TryParse(valueString, out var o))
                                {
                                    return new MetaValue(o);
                                }
                                break;
                            }
                        case MetaValueType.Decimal:
                            {
                                // NumberStyles.Any accepts signs, thousands separators, currency
                                // symbols and exponents, read with formatProvider (the current
                                // culture when it is null).
                                if (decimal.TryParse(valueString, NumberStyles.Any, formatProvider, out var o))
                                {
                                    return new MetaValue(o);
                                }
                                break;
                            }
                        case MetaValueType.Integer:
                            {
                                // Parsed as long, so "i:5" yields Integer with TypeCode.Int64
                                // whatever width was serialized, and equality still holds because
                                // integers compare as decimal. A number above long.MaxValue fails
                                // here and the whole input becomes a String.
                                if (long.TryParse(valueString, NumberStyles.Any, formatProvider, out var o))
                                {
                                    return new MetaValue(o);
                                }
                                break;
                            }
                        case MetaValueType.String:
                            {
                                // Takes the text after the colon verbatim, so "s:" gives an empty
                                // String and "s:i:5" gives the String "i:5".
                                return FromNullableString(valueString);
                            }
                        case MetaValueType.Null:
                            {
                                // Only "n:" with nothing after it means Null, so "n:x" is kept as
                                // the String "n:x".
                                if (string.IsNullOrEmpty(valueString))
                                {
                                    return Null;
                                }
                                break;
                            }
                        default:
                            throw new NotImplementedException();
                    }
                }
            }

            // The fallback keeps the original text, prefix included, as a String value.
            return FromNullableString(value);
        }

        /// <summary>
        /// Reverses Serialize(MetaValueType), and the two switches must list the same letters so
        /// that every serialized kind can be read back. Unknown letters return false with a null
        /// type.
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
                    type = default;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the letter written before the colon. A new kind needs a letter both here and in
        /// TryDeserialize, otherwise serializing it throws NotImplementedException.
        /// </summary>
        private static char Serialize(MetaValueType type)
        {
            switch (type)
            {
                case MetaValueType.Boolean:
                    return 'b';
                case MetaValueType.Decimal:
                    return 'd';
                case MetaValueType.Integer:
                    return 'i';
                case MetaValueType.Null:
                    return 'n';
                case MetaValueType.String:
                    return 's';
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Writes the value through a JsonSerializer&lt;T&gt; built from the given serializer and
        /// stores the written text as a String. StringWriter.ToString does not return null, so the
        /// result is never Null, even for empty output.
        /// </summary>
        public static MetaValue Create<T>(T @value, JsonSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            var jsonSerializer = new JsonSerializer<T>(serializer);
            using (var sw = new StringWriter())
            {
                jsonSerializer.Serialize(sw, @value);
                return MetaValue.FromNullableString(sw.ToString());
            }
        }

        /// <summary>
        /// Works like the Newtonsoft overload but uses a caller-supplied serializer. Read the
        /// result back with Deserialize&lt;T&gt; and a matching serializer.
        /// </summary>
        public static MetaValue Create<T>(T @value, ISerializer<T> serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, @value);
                return FromNullableString(sw.ToString());
            }
        }

        /// <summary>
        /// Only String and Null values can be read, and Boolean, Integer and Decimal throw
        /// InvalidOperationException. Null returns default(T) without calling the serializer;
        /// otherwise the whole string is handed to the serializer through a StringReader.
        /// </summary>
        public T Deserialize<T>(ISerializer<T> serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            if (Type != MetaValueType.String && !IsNull)
            {
                throw new InvalidOperationException($"Unable to deserialize meta value of type '{Type}'.");
            }

            if (IsNull)
            {
                return default;
            }

            using (var sr = new StringReader(ToNotNullString()))
            {
                return serializer.Deserialize(sr);
            }
        }

        #endregion

        #region IComparable<MetaValue>

        public int CompareTo(MetaValue value)
        {
            // Integers of any width are compared as decimal. Other values are compared boxed,
            // with Null sorting first, and must have the same CLR type.
            if (Type == MetaValueType.Integer && value.Type == MetaValueType.Integer)
            {
                // Example: (byte)200 against -1L becomes 200m.CompareTo(-1m), which is positive.
                return Convert.ToDecimal(Value, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(value.Value, CultureInfo.InvariantCulture));
            }
            // Comparer.Default puts a null Value before any other, orders strings by the current
            // culture, and throws ArgumentException when the boxed types differ, for example
            // Integer 5 against Decimal 5m.
            return Comparer.Default.Compare(Value, value.Value);
        }

        /// <summary>
        /// Any argument that is not a boxed MetaValue, null included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is MetaValue value)
            {
                return CompareTo(value);
            }

            throw new ArgumentException("Invalid type.", nameof(obj));
        }

        #endregion

        /// <summary>
        /// Compares by reference identity. GetComparer uses it only for the Null kind, whose Value
        /// is null in MetaValue.Null, so two such values compare equal.
        /// </summary>
        private class ReferenceEqualityComparer : IEqualityComparer
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();

            public bool Equals(object x, object y) => x == y;

            /// <summary>
            /// Identity hash, consistent with reference equality, and it returns 0 for null.
            /// </summary>
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
