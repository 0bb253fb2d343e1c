/*
 * Wraps an invoice or receipt number string of 1 to 50 characters, with no rule on its content.
 * DefaultComparisonType, which is ordinal and case-sensitive, drives the operators, the IEquatable
 * members and the CompareTo overloads that take no comparison argument. The overloads that take a
 * StringComparison let a caller pick another mode for a single call. The implicit conversions map
 * null to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WellaLio.Core.Data.Internal.Validation;
using WellaLio.Core.Helpers;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents Receipt number.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_InvoiceNumber.adoc"/>
	public sealed class InvoiceNumber : IEquatable<InvoiceNumber>, IComparable<InvoiceNumber>, IDeepCloneable<InvoiceNumber>, IEnumerable<char> {
		#region Fields

		/// <summary>
		/// The single setting that makes ==, !=, Equals and CompareTo without an explicit
		/// comparison match text exactly, so "A1" and "a1" differ by default.
		/// </summary>
		private const StringComparison DefaultComparisonType = StringComparison.Ordinal;

		/// <summary>
		/// Both bounds are inclusive: the empty string is rejected, 50 characters are accepted and
		/// 51 are rejected.
		/// </summary>
		public const byte MinLength = 1;
		public const byte MaxLength = 50;

		private readonly string _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public InvoiceNumber([NotNull] string value) {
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
			return (value != null) && (MinLength <= value.Length) && (value.Length <= MaxLength);
		}

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException("Value is invalid InvoiceNumber.", nameof(value));
			}
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to InvoiceNumber.
		/// </summary>
		public static implicit operator InvoiceNumber(string value) {
			return value == null ? null : new InvoiceNumber(value);
		}

		/// <summary>
		/// Converts InvoiceNumber to string.
		/// </summary>
		public static implicit operator string(InvoiceNumber number) {
			return number == null ? null : number._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// Hashing the exact text agrees with the default ordinal equality used by the
			// operators and Equals(object).
			return _value.GetHashCode();
		}

		public override bool Equals(object obj) {
			// Any other type becomes null through the as-cast, so the result is false.
			return Equals(obj as InvoiceNumber);
		}

		public bool Equals(InvoiceNumber other) {
			return Equals(this, other, DefaultComparisonType);
		}

		public static bool Equals(InvoiceNumber x, InvoiceNumber y) {
			return Equals(x, y, DefaultComparisonType);
		}

		/// <summary>
		/// The reference check covers both-null and the same instance, so a null pair is equal
		/// under any comparison type.
		/// </summary>
		public static bool Equals(InvoiceNumber x, InvoiceNumber y, StringComparison comparisionType) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}
			return String.Equals(x._value, y._value, comparisionType);
		}

		public int CompareTo(InvoiceNumber other) {
			return CompareTo(other, DefaultComparisonType);
		}

		public int CompareTo(InvoiceNumber other, StringComparison comparisionType) {
			// A null other sorts before any instance, whatever comparison type is passed.
			if (other == null) {
				return 1;
			}

			return String.Compare(_value, other._value, comparisionType);
		}

		public static bool operator ==(InvoiceNumber x, InvoiceNumber y) {
			return Equals(x, y, DefaultComparisonType);
		}

		public static bool operator !=(InvoiceNumber x, InvoiceNumber y) {
			return !Equals(x, y, DefaultComparisonType);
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

		public InvoiceNumber DeepClone() {
			// Cloning goes through the constructor, which checks the length again.
			return new InvoiceNumber(_value);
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
