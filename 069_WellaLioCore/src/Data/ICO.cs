/*
 * Wraps an IČO value: optional leading zeros, then either eight or twelve significant digits, the
 * first of them nonzero. The constructor rejects null and non-matching text, then stores what
 * Normalize returns, which is the input itself once it matches either pattern. Equality and
 * ordering use case-insensitive ordinal comparison, and the implicit conversions map null to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WellaLio.Core.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents IČO.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_ICO.adoc"/>
	public sealed class ICO : IEquatable<ICO>, IComparable<ICO>, IDeepCloneable<ICO>, ICloneable, IEnumerable<char> {
		#region Fields

		/// <summary>
		/// Set once in the constructor; never null, and it always matches one of the two patterns.
		/// </summary>
		private readonly string _value;

		public const int MinLength = 8;
		public const int MaxLength = 12;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public ICO([NotNull] string value) {
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			Validate(value);

			_value = Normalize(value);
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
            // Examples: "12345678" and "00012345678" match the eight-digit form, and
            // "123456789012" matches the twelve-digit form. "1234567890" matches neither, because
            // ten digits leave no split into zeros plus eight or twelve digits.
            return IsValidNormalized(value) || IsValidUnnormalized(value);
        }

		private static bool IsValidUnnormalized(string value) {
			return value != null && Regex.IsMatch(value, "^0*[1-9][0-9]{7}$");
		}

		private static bool IsValidNormalized(string value) {
			return value != null && Regex.IsMatch(value, "^0*[1-9][0-9]{11}$");
		}

		private void Validate(string value) {
			// These are the same two tests as IsValid, so the constructor accepts exactly what
			// IsValid accepts.
			if (!IsValidNormalized(value) && !IsValidUnnormalized(value)) {
				throw new ArgumentException("Value is invalid ICO.", nameof(value));
			}
		}

		#endregion

		#region Normalizers

		/// <summary>
		/// This public entry point checks the value as well. A matching string comes back as the
		/// same reference, so a stored ICO keeps the exact text it was given, leading zeros
		/// included.
		/// </summary>
		public static string Normalize(string value) {
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			// The twelve-digit form is tested first. Both matching branches return the input
			// unchanged.
			if (IsValidNormalized(value)) {
				return value;
			}

			// An eight-digit value is kept as given, so it stays valid and clones unchanged.
			if (IsValidUnnormalized(value)) {
				return value;
			}

			// Only reached when neither pattern matches, for example "1234567", which has seven
			// digits.
			throw new ArgumentException("Value is invalid ICO.", nameof(value));
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to ICO.
		/// </summary>
		public static implicit operator ICO(string value) {
			return value == null ? null : new ICO(value);
		}

		/// <summary>
		/// Converts ICO to string.
		/// </summary>
		public static implicit operator string(ICO ico) {
			return ico == null ? null : ico._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// This hashes the exact text. Valid values hold only digits, so this case-sensitive
			// hash agrees with the case-insensitive Equals.
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			// The as-cast yields null for any other type, and the static Equals then returns false
			// because this instance is not null.
			return Equals(obj as ICO);
		}

		public bool Equals(ICO other) {
			return Equals(this, other);
		}

		public static bool Equals(ICO x, ICO y) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(ICO x, ICO y) {
			return Equals(x, y);
		}

		public static bool operator !=(ICO x, ICO y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		public int CompareTo(ICO other) {
			if (other == null) {
				return 1;
			}

			return String.Compare(_value, other._value, StringComparison.OrdinalIgnoreCase);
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
		public ICO DeepClone() {
			// Cloning goes through the constructor, so the stored text is validated again and
			// passed through Normalize.
			return new ICO(_value);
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
