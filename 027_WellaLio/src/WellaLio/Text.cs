/*
 * Wraps a non-null string as an immutable text value that can be indexed, enumerated, compared,
 * converted and cloned. Equality, hashing and ordering use current-culture rules, so their results
 * can differ between threads running under different cultures. Implicit conversions to and from
 * string map null to null, and each IConvertible call is passed to the wrapped string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WellaLio {
    public class Text
        : IEnumerable<char>,
          IEnumerable,
          IDeepCloneable,
          IComparable,
          IComparable<Text>,
          IConvertible,
          IEquatable<Text> {
        readonly string value;

        protected string Value => value;

        /// <summary>
        /// A null argument throws here; use the implicit conversion from string when null should
        /// give a null Text instead.
        /// </summary>
        public Text(string value) => this.value = value ?? throw new ArgumentNullException(nameof(value));

        public char this[int index] => Value[index];

        public int Length => Value.Length;

        /// <summary>
        /// string.Clone returns the same string instance, so this yields the wrapped string and not
        /// a Text; the IDeepCloneable version below builds a new Text instead.
        /// </summary>
        public object Clone() => Value.Clone();

        public override int GetHashCode() {
            var hash = new HashCode();
            hash.Add(Value, StringComparer.CurrentCulture);
            return hash.ToHashCode();
        }

        public override bool Equals(object obj) => Equals(obj as Text);

        /// <summary>
        /// The != here goes through the static Equals, so a null other gives false without Value
        /// being read.
        /// </summary>
        public bool Equals(Text other) => other != null && Equals(other.Value);

        /// <summary>
        /// Subclasses can override these string hooks to change how Equals and CompareTo judge
        /// values.
        /// </summary>
        protected virtual bool Equals(string other) => Value.Equals(other, StringComparison.CurrentCulture);

        public static bool Equals(Text x, Text y) {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return x.Equals(y);
        }

        public int CompareTo(object obj) => CompareTo(obj as Text);

        /// <summary>
        /// A null other passes a null string to string.Compare, which ranks null below any string,
        /// so any Text compares greater than null.
        /// </summary>
        public int CompareTo(Text other) => CompareTo(other?.Value);

        protected virtual int CompareTo(string other) => string.Compare(Value, other, StringComparison.CurrentCulture);

        public static bool operator ==(Text x, Text y) => Equals(x, y);

        public static bool operator !=(Text x, Text y) => !Equals(x, y);

        public IEnumerator<char> GetEnumerator() => ((IEnumerable<char>)Value).GetEnumerator();

        /// <summary>
        /// Null maps to null in both directions, so neither conversion throws.
        /// </summary>
        public static implicit operator Text(string value) => value == null ? null : new Text(value);
        public static implicit operator string(Text text) => text?.Value;

        #region Aplication Specific

        /// <summary>
        /// Each IConvertible member forwards to the string's own conversion. For example, ToInt32
        /// on a Text holding "42" yields 42, and on non-numeric text it throws the way string
        /// conversion does.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() => ((IConvertible)Value).GetTypeCode();
        bool IConvertible.ToBoolean(IFormatProvider s) => ((IConvertible)Value).ToBoolean(s);
        byte IConvertible.ToByte(IFormatProvider s) => ((IConvertible)Value).ToByte(s);
        char IConvertible.ToChar(IFormatProvider s) => ((IConvertible)Value).ToChar(s);
        DateTime IConvertible.ToDateTime(IFormatProvider s) => ((IConvertible)Value).ToDateTime(s);
        decimal IConvertible.ToDecimal(IFormatProvider s) => ((IConvertible)Value).ToDecimal(s);
        double IConvertible.ToDouble(IFormatProvider s) => ((IConvertible)Value).ToDouble(s);
        short IConvertible.ToInt16(IFormatProvider s) => ((IConvertible)Value).ToInt16(s);
        int IConvertible.ToInt32(IFormatProvider s) => ((IConvertible)Value).ToInt32(s);
        long IConvertible.ToInt64(IFormatProvider s) => ((IConvertible)Value).ToInt64(s);
        sbyte IConvertible.ToSByte(IFormatProvider s) => ((IConvertible)Value).ToSByte(s);
        float IConvertible.ToSingle(IFormatProvider s) => ((IConvertible)Value).ToSingle(s);
        string IConvertible.ToString(IFormatProvider provider) => Value.ToString(provider);
        object IConvertible.ToType(Type s, IFormatProvider provider) => ((IConvertible)Value).ToType(s, provider);
        ushort IConvertible.ToUInt16(IFormatProvider s) => ((IConvertible)Value).ToUInt16(s);
        uint IConvertible.ToUInt32(IFormatProvider s) => ((IConvertible)Value).ToUInt32(s);
        ulong IConvertible.ToUInt64(IFormatProvider s) => ((IConvertible)Value).ToUInt64(s);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        object IDeepCloneable.DeepClone() => new Text(Value);

        public override string ToString() => Value;
        #endregion
    }
}
