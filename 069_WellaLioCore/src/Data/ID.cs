/*
 * Wraps a primary-key string of 1 to 40 characters, with no rule on which characters it holds.
 * Equality, hashing and ordering are ordinal and case-sensitive, so "Ab" and "ab" are different
 * keys. The implicit conversions map null to null, while the constructor throws for any other
 * invalid string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WellaLio.Core.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents primary key.
	/// </summary>
	public sealed class ID : IEquatable<ID>, IComparable<ID>, IDeepCloneable<ID>, ICloneable, IEnumerable<char> {
		#region Fields

		/// <summary>
		/// Inclusive upper bound: a 40-character key is accepted and a 41-character key is
		/// rejected.
		/// </summary>
		public const byte MaxLength = 40;

		private readonly string _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public ID([NotNull] string value) {
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			Validate(value);

			_value = value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets string length.
		/// </summary>
		public int Length => _value.Length;

		#endregion

		#region Validators

		/// <summary>
		/// Determines whether has valid format.
		/// </summary>
		public static bool IsValid(string value) {
			// The empty string fails the 0 < Length test. Whitespace is not treated specially, so
			// "   " is a valid three-character key.
			return (value != null) && (0 < value.Length) && (value.Length <= MaxLength);
		}

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException($"Value is invalid {nameof(ID)}.", nameof(value));
			}
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to ID.
		/// </summary>
		public static implicit operator ID(string value) {
			return value == null ? null : new ID(value);
		}

		/// <summary>
		/// Converts ID to string.
		/// </summary>
		public static implicit operator string(ID CID) {
			// Null-safe, so converting a null ID yields a null string instead of throwing.
			return CID == null ? null : CID._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// Hashing the exact text matches the case-sensitive ordinal Equals.
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as ID);
		}

		public bool Equals(ID other) {
			return Equals(this, other);
		}

		public static bool Equals(ID x, ID y) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			// Ordinal comparison is case-sensitive, unlike the other string identifiers in this
			// namespace.
			return String.Equals(x._value, y._value, StringComparison.Ordinal);
		}

		public static bool operator ==(ID x, ID y) {
			return Equals(x, y);
		}

		public static bool operator !=(ID x, ID y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		public int CompareTo(ID other) {
			if (other == null) {
				// A null other sorts before any instance.
				return 1;
			}

			return String.Compare(_value, other._value, StringComparison.Ordinal);
		}

		#endregion

		#region ToString()

		public override string ToString() {
			return _value;
		}

		#endregion

		#region IEnumerable

		public IEnumerator<char> GetEnumerator() {
			return _value.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion

		#region ICloneable<T>

		/// <inheritdoc/>
		public ID DeepClone() {
			// Cloning goes through the constructor, which checks the length again.
			return new ID(_value);
		}

		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}

		object ICloneable.Clone() {
			return DeepClone();
		}

		#endregion
	}
}
