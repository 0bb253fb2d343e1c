/*
 * Immutable wrapper around a non-null string that behaves like one: indexing, enumeration,
 * culture-aware equality, ordering and hashing, IConvertible forwarding and implicit conversions
 * both ways. Equality and ordering go through virtual string overloads, so a subclass can change
 * the comparison rule while the public Text overloads and operators stay the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WellaLio.Core.Data
{
    public class Text : IEnumerable<char>, IDeepCloneable, ICloneable, IComparable, IComparable<Text>, IConvertible, IEquatable<Text>
    {
        private readonly string _value;

        protected string Value => _value;

        /// <summary>
        /// Null is rejected, so every instance has a string and members can use _value without null
        /// checks.
        /// </summary>
        public Text(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public char this[int index] => _value[index];

        public int Length => _value.Length;

        /// <summary>
        /// Returns the underlying string, not a Text, since string.Clone gives back the same string
        /// instance; DeepClone below is the member that returns a new Text.
        /// </summary>
        public object Clone()
        {
            return _value.Clone();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object IDeepCloneable.DeepClone()
        {
            return new Text(_value);
        }

        /// <summary>
        /// Uses the current-culture comparer that matches Equals(string), so the hash depends on
        /// the culture active when it is called.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.CurrentCulture.GetHashCode(_value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Text);
        }

        /// <summary>
        /// The other != null check goes through the overloaded operator, which reaches the static
        /// Equals and ends at its reference checks, so it does not recurse back here.
        /// </summary>
        public bool Equals(Text other)
        {
            return other != null && Equals((string)other);
        }

        protected virtual bool Equals(string other)
        {
            return _value.Equals(other, StringComparison.CurrentCulture);
        }

        public static bool Equals(Text x, Text y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// A non-Text argument makes the cast throw InvalidCastException; null passes through as a
        /// null Text.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((Text)obj);
        }

        /// <summary>
        /// A null argument becomes a null string, and string.Compare ranks null below any string,
        /// so the result is positive.
        /// </summary>
        public int CompareTo(Text other)
        {
            return CompareTo((string)other);
        }

        protected virtual int CompareTo(string other)
        {
            return string.Compare(_value, other, StringComparison.CurrentCulture);
        }

        public static bool operator ==(Text x, Text y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(Text x, Text y)
        {
            return !Equals(x, y);
        }

        public IEnumerator<char> GetEnumerator()
        {
            return _value.GetEnumerator();
        }

        /// <summary>
        /// Both conversions map null to null, so a null string never reaches the constructor's
        /// ArgumentNullException.
        /// </summary>
        public static implicit operator Text(string value)
        {
            if (value == null)
            {
                return null;
            }

            return new Text(value);
        }

        public static implicit operator string(Text text)
        {
            return text?.Value;
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return _value.GetTypeCode();
        }

        /// <summary>
        /// Each IConvertible member forwards to the string's own conversion with the given
        /// provider; e.g. text "42" converts to 42 through ToInt32, and non-numeric text throws
        /// FormatException.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider c)
        {
            return ((IConvertible)_value).ToBoolean(c);
        }

        byte IConvertible.ToByte(IFormatProvider c)
        {
            return ((IConvertible)_value).ToByte(c);
        }

        char IConvertible.ToChar(IFormatProvider c)
        {
            return ((IConvertible)_value).ToChar(c);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider c)
        {
            return ((IConvertible)_value).ToDateTime(c);
        }

        decimal IConvertible.ToDecimal(IFormatProvider c)
        {
            return ((IConvertible)_value).ToDecimal(c);
        }

        double IConvertible.ToDouble(IFormatProvider c)
        {
            return ((IConvertible)_value).ToDouble(c);
        }

        short IConvertible.ToInt16(IFormatProvider c)
        {
            return ((IConvertible)_value).ToInt16(c);
        }

        int IConvertible.ToInt32(IFormatProvider c)
        {
            return ((IConvertible)_value).ToInt32(c);
        }

        long IConvertible.ToInt64(IFormatProvider c)
        {
            return ((IConvertible)_value).ToInt64(c);
        }

        sbyte IConvertible.ToSByte(IFormatProvider c)
        {
            return ((IConvertible)_value).ToSByte(c);
        }

        float IConvertible.ToSingle(IFormatProvider c)
        {
            return ((IConvertible)_value).ToSingle(c);
        }

        string IConvertible.ToString(IFormatProvider c)
        {
            return ((IConvertible)_value).ToString(c);
        }

        object IConvertible.ToType(Type c, IFormatProvider e)
        {
            return ((IConvertible)_value).ToType(c, e);
        }

        ushort IConvertible.ToUInt16(IFormatProvider c)
        {
            return ((IConvertible)_value).ToUInt16(c);
        }

        uint IConvertible.ToUInt32(IFormatProvider c)
        {
            return ((IConvertible)_value).ToUInt32(c);
        }

        ulong IConvertible.ToUInt64(IFormatProvider c)
        {
            return ((IConvertible)_value).ToUInt64(c);
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
