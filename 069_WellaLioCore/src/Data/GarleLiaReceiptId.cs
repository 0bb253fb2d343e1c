/*
 * Wraps a receipt identifier string that must match one of two formats, and rejects anything else
 * at construction, so every instance holds a value that passed IsValid. Equality, hashing and
 * ordering all ignore letter case, so two identifiers that differ only in case count as the same
 * key. The implicit conversions let callers pass plain strings, and null maps to null in both
 * directions instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WellaLio.Core.Data.Internal.Validation;
using WellaLio.Core.Helpers;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents JednoznačnéIdDokladu.
	/// </summary>
	/// <see href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_GarleLiaReceiptId.adoc"/>
	public sealed class GarleLiaReceiptId : IEquatable<GarleLiaReceiptId>, IComparable<GarleLiaReceiptId>, IDeepCloneable<GarleLiaReceiptId>, IEnumerable<char> {
		/// <summary>
		/// Set once in the constructor, after the null check and validation, so it is never null
		/// and always matches one of the two formats.
		/// </summary>
		private readonly string _value;

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public GarleLiaReceiptId([NotNull] string value) {
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			// Validation runs before assignment, so an invalid string never produces an object; it
			// throws ArgumentException instead.
			Validate(value);

			_value = value;
		}

		/// <summary>
		/// Gets string length.
		/// </summary>
		public int Length => _value.Length;

		/// <summary>
		/// Determines whether has valid format.
		/// </summary>
		public static bool IsValid(string value)
			=> IsValidSalesBook(value) || IsValidCashRegister(value);

		/// <summary>
		/// First accepted form: exactly 43 characters from the listed class, then a single trailing
		/// '=', which makes 44 characters in all.
		/// </summary>
		private static bool IsValidSalesBook(string value)
			=> value != null && Regex.IsMatch(value, "^[a-zA-Z0-9-_]{43}=$");

		/// <summary>
		/// Second accepted form: two groups of six letters or digits joined by one hyphen, for
		/// example "ab12CD-34ef56", which is 13 characters.
		/// </summary>
		private static bool IsValidCashRegister(string value)
			=> value != null && Regex.IsMatch(value, "^[a-zA-Z0-9]{6}-[a-zA-Z0-9]{6}$");

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException("Value is invalid GarleLiaReceiptId.", nameof(value));
			}
		}

		/// <summary>
		/// Converts string to GarleLiaReceiptId.
		/// </summary>
		public static implicit operator GarleLiaReceiptId(string value) {
			// Null becomes null, and any other invalid string throws from the constructor, so the
			// conversion can fail at run time.
			return value == null ? null : new GarleLiaReceiptId(value);
		}

		/// <summary>
		/// Converts GarleLiaReceiptId to string.
		/// </summary>
		public static implicit operator string(GarleLiaReceiptId id) {
			return id == null ? null : id._value;
		}

		public override int GetHashCode() {
			// Upper-casing before hashing gives values that the case-insensitive Equals treats as
			// equal the same hash code, for example "ab12cd-34ef56" and "AB12CD-34EF56".
			return _value.ToUpperInvariant().GetHashCode();
		}

		public override bool Equals(object obj) {
			return (obj is GarleLiaReceiptId) && Equals(obj as GarleLiaReceiptId);
		}

		public bool Equals(GarleLiaReceiptId other) {
			return Equals(this, other);
		}

		public static bool Equals(GarleLiaReceiptId x, GarleLiaReceiptId y) {
			// The reference check covers the same instance and both-null. The null check after it
			// makes a single null compare unequal.
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(GarleLiaReceiptId x, GarleLiaReceiptId y) {
			return Equals(x, y);
		}

		public static bool operator !=(GarleLiaReceiptId x, GarleLiaReceiptId y) {
			return !Equals(x, y);
		}

		public int CompareTo(GarleLiaReceiptId other) {
			// A null other sorts before any instance.
			if (other== null) {
				return 1;
			}

			return String.Compare(_value, other._value, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString() {
			return _value;
		}

        /// <inheritdoc/>
		public GarleLiaReceiptId DeepClone() {
			// Going through the constructor validates the value again. The new object shares the
			// same immutable string.
			return new GarleLiaReceiptId(_value);
		}

		object IDeepCloneable.DeepClone() {
			return DeepClone();
		}

		object ICloneable.Clone() {
			return DeepClone();
		}

		public IEnumerator<char> GetEnumerator() {
			return _value.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
