/*
 * Wraps a non-null string and exposes it as a sequence of chars, delegating indexing, length,
 * hashing, comparison and IConvertible conversions to that string. Equality and ordering go
 * through protected virtual overloads that take a string, so derived types can change how values
 * are compared. The static Equals settles reference-equal and null cases before calling the
 * instance method. The implicit conversions map null to null in both directions, while the
 * constructor rejects null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models.Primitives
{
	public class Text : IEnumerable<char>, IEnumerable, IDeepCloneable, ICloneable, IComparable, IComparable<Text>, IConvertible, IEquatable<Text>
	{
		/// <exception cref="ArgumentNullException" />
		public Text(string value)
		{
			// Because of this check, Value is never null, and the members below use it without
			// guarding.
			Value = value ?? throw new ArgumentNullException(nameof(value));
		}


		protected string Value { get; }


		public char this[int index] => Value[index];

		public int Length => Value.Length;


		/// <summary>
		/// Returns the wrapped string typed as object, not a new Text.
		/// </summary>
		public object Clone() => Value.Clone();

		public override int GetHashCode() => Value.GetHashCode();

		public override bool Equals(object obj) => Equals(obj as Text);

		/// <summary>
		/// Passes the other instance's string to the virtual overload, so comparison is
		/// culture-sensitive rather than ordinal.
		/// </summary>
		public bool Equals(Text other) => other != null && Equals(other.Value);

		protected virtual bool Equals(string other) => Value.Equals(other, StringComparison.CurrentCulture);

		public static bool Equals(Text x, Text y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			return x.Equals(y);
		}

		/// <summary>
		/// The cast throws InvalidCastException for an object that is not a Text; a null argument
		/// becomes a null Text.
		/// </summary>
		public int CompareTo(object obj) => CompareTo((Text)obj);

		/// <summary>
		/// The implicit conversion turns a null Text into a null string, and string.Compare ranks
		/// any string above null, so comparing with null gives a positive result.
		/// </summary>
		public int CompareTo(Text other) => CompareTo((string)other);

		protected virtual int CompareTo(string other) => string.Compare(Value, other, StringComparison.CurrentCulture);

		public static bool operator ==(Text x, Text y) => Equals(x, y);
		public static bool operator !=(Text x, Text y) => !Equals(x, y);


		public IEnumerator<char> GetEnumerator() => Value.GetEnumerator();


		/// <summary>
		/// Returning null here keeps the throwing constructor from being reached for null input.
		/// </summary>
		public static implicit operator Text(string value)
		{
			if (value is null)
			{
				return null;
			}
			return new Text(value);
		}

		public static implicit operator string(Text text)
		{
			return text?.Value;
		}


		/// <summary>
		/// The IConvertible members convert the text itself, so ToInt32 on "12" yields 12 and
		/// non-numeric text throws as a string conversion would.
		/// </summary>
		TypeCode IConvertible.GetTypeCode() => Value.GetTypeCode();

		bool IConvertible.ToBoolean(IFormatProvider provider) => ((IConvertible)Value).ToBoolean(provider);

		byte IConvertible.ToByte(IFormatProvider provider) => ((IConvertible)Value).ToByte(provider);

		char IConvertible.ToChar(IFormatProvider provider) => ((IConvertible)Value).ToChar(provider);

		DateTime IConvertible.ToDateTime(IFormatProvider provider) => ((IConvertible)Value).ToDateTime(provider);

		decimal IConvertible.ToDecimal(IFormatProvider provider) => ((IConvertible)Value).ToDecimal(provider);

		double IConvertible.ToDouble(IFormatProvider provider) => ((IConvertible)Value).ToDouble(provider);

		short IConvertible.ToInt16(IFormatProvider provider) => ((IConvertible)Value).ToInt16(provider);

		int IConvertible.ToInt32(IFormatProvider provider) => ((IConvertible)Value).ToInt32(provider);

		long IConvertible.ToInt64(IFormatProvider provider) => ((IConvertible)Value).ToInt64(provider);

		sbyte IConvertible.ToSByte(IFormatProvider provider) => ((IConvertible)Value).ToSByte(provider);

		float IConvertible.ToSingle(IFormatProvider provider) => ((IConvertible)Value).ToSingle(provider);

		string IConvertible.ToString(IFormatProvider provider) => ((IConvertible)Value).ToString(provider);

		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
			=> ((IConvertible)Value).ToType(conversionType, provider);

		ushort IConvertible.ToUInt16(IFormatProvider provider) => ((IConvertible)Value).ToUInt16(provider);

		uint IConvertible.ToUInt32(IFormatProvider provider) => ((IConvertible)Value).ToUInt32(provider);

		ulong IConvertible.ToUInt64(IFormatProvider provider) => ((IConvertible)Value).ToUInt64(provider);


		IEnumerator<char> IEnumerable<char>.GetEnumerator() => GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


		/// <summary>
		/// The clone is always a base Text, even when called on a derived instance.
		/// </summary>
		object IDeepCloneable.DeepClone() => new Text(Value);

		public override string ToString() => Value;
	}
}
