/*
 * Wraps a cash register code made of 16 or 17 decimal digits, as set by the public Format pattern.
 * The file also adds an equality comparer for hashed collections. The constructor rejects null and
 * non-matching text, and the implicit conversions map null to null. Equality and ordering ask for
 * case-insensitive comparison, which for an all-digit value is the same as an exact match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents CashRegisterCode.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_ORPCode.adoc"/>
	public sealed class ORPCode : IEquatable<ORPCode>, IComparable<ORPCode>, IDeepCloneable<ORPCode>, IEnumerable<char> {
		#region Fields

		private readonly string _value;

		/// <summary>
		/// Public so that callers can apply the same pattern themselves. "1234567890123456" (16
		/// digits) passes; 15 or 18 digits, or any non-digit, fail.
		/// </summary>
		public const string Format = "^[0-9]{16,17}$";

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public ORPCode([NotNull] string value) {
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
			return value != null && Regex.IsMatch(value, Format);
		}

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException("Value is invalid ORPCode.", nameof(value));
			}
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to ORPCode.
		/// </summary>
		public static implicit operator ORPCode(string value) {
			return value == null ? null : new ORPCode(value);
		}

		/// <summary>
		/// Converts ORPCode to string.
		/// </summary>
		public static implicit operator string(ORPCode orpCode) {
			return orpCode == null ? null : orpCode._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// Hashing the exact text agrees with Equals, because valid values contain only digits.
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as ORPCode);
		}

		public bool Equals(ORPCode other) {
			return Equals(this, other);
		}

		public static bool Equals(ORPCode x, ORPCode y) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			// Both operands turn into their stored strings through the implicit operator. Both are
			// non-null at this point.
			return String.Equals(x, y, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(ORPCode x, ORPCode y) {
			return Equals(x, y);
		}

		public static bool operator !=(ORPCode x, ORPCode y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		public int CompareTo(ORPCode other) {
			if (other == null) {
				return 1;
			}

			// A null other was already handled, and for equal-length digit strings this gives
			// numeric order; a 16-digit code against a 17-digit code compares character by
			// character.
			return String.Compare(_value, other._value, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region ToString()

		public override string ToString() {
			return _value;
		}

		#endregion

		#region ICloneable<T>

		/// <inheritdoc />
		public ORPCode DeepClone() {
			return new ORPCode(_value);
		}

		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}

		object ICloneable.Clone() {
			return DeepClone();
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
	}

	/// <summary>
	/// Equality comparer for <see cref="ORPCode"/>
	/// </summary>
	public sealed class ORPCodeEqualityComparer : IEqualityComparer<ORPCode> {
		/// <summary>
		/// The comparer holds no state, so a single shared instance is exposed through Instance.
		/// </summary>
		private static readonly ORPCodeEqualityComparer Singleton = new ORPCodeEqualityComparer();

		/// <inheritdoc/>
		public bool Equals(ORPCode x, ORPCode y) {
			// Delegates to ORPCode.Equals, so two null codes count as equal and a single null does
			// not.
			return ORPCode.Equals(x, y);
		}

		/// <inheritdoc/>
		public int GetHashCode(ORPCode cashRegisterCode) {
			// A null code hashes to 0, which keeps two null keys, equal per Equals, on the same
			// hash.
			if (cashRegisterCode == null) {
				return 0;
			}

			return cashRegisterCode.GetHashCode();
		}

		public static ORPCodeEqualityComparer Instance => Singleton;
	}
}
