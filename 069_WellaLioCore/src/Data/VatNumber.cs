/*
 * Wraps an IČ DPH value: two upper-case letters followed by 7 to 12 letters, digits, '+' or '*',
 * which gives 9 to 14 characters. Create builds one by putting "SK" in front of a TaxNumber's text
 * and passing the result through the same validation. Equality, hashing and ordering ignore case.
 * Unlike the other reference types in this namespace, CompareTo throws on null instead of sorting
 * it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data {

	/// <summary>
	/// Represents IČ DPH.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_ICDPH.adoc"/>
	public sealed class VatNumber : IEquatable<VatNumber>, IComparable<VatNumber>, IDeepCloneable<VatNumber>, ICloneable, IEnumerable<char> {
		#region Fields

		private readonly string _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public VatNumber([NotNull] string value) {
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
			// Example: "SK1234567890" is 2 letters plus 10 characters and is valid. "sk1234567890"
			// fails, because the prefix must be upper case even though equality ignores case.
			return value != null && Regex.IsMatch(value, "^[A-Z]{2}[a-zA-Z0-9\\+\\*]{7,12}$");
		}

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException("Value is invalid ICDPH.", nameof(value));
			}
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to VatNumber.
		/// </summary>
		public static implicit operator VatNumber(string value) {
			return value == null ? null : new VatNumber(value);
		}

		/// <summary>
		/// Converts VatNumber to string.
		/// </summary>
		public static implicit operator string(VatNumber icDph) {
			return icDph == null ? null : icDph._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// Upper-casing before hashing keeps the hash in line with the case-insensitive Equals.
			return _value.ToUpperInvariant().GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as VatNumber);
		}

		public bool Equals(VatNumber other) {
			return Equals(this, other);
		}

		public static bool Equals(VatNumber x, VatNumber y) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(VatNumber x, VatNumber y) {
			return Equals(x, y);
		}

		public static bool operator !=(VatNumber x, VatNumber y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		/// <inheritdoc />
		/// <exception cref="ArgumentNullException"><paramref name="other"/> is null</exception>
		public int CompareTo(VatNumber other) {
			if (other == null) {
				// Passing null throws ArgumentNullException here, so sorting a collection that
				// holds null entries fails.
				throw new ArgumentNullException(nameof(other));
			}

			return String.Compare(_value, other._value, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region ToString()

		public override string ToString() {
			return _value;
		}

		#endregion

		#region Create() methods

		public static VatNumber Create(TaxNumber dic) {
			if (dic == null) {
				throw new ArgumentNullException(nameof(dic));
			}

			// String.Format inserts dic's string form after "SK". For example, text "1234567890"
			// becomes "SK1234567890". Text that leaves the result outside 9–14 characters, or that
			// holds other characters, makes the constructor throw ArgumentException.
			return new VatNumber(String.Format("SK{0}", dic));
		}

		#endregion

		#region ICloneable<T>

		/// <inheritdoc/>
		public VatNumber DeepClone() {
			// Cloning goes through the constructor, which validates the value again.
			return new VatNumber(_value);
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
}
