/*
 * Wraps an OKP code: five groups of eight hex digits joined by hyphens, 44 characters in all.
 * Besides validating text it is given, the class can derive a code in Create. Create
 * Base64-decodes a ReceiptSignature, hashes it with SHA-1, hex-encodes the 20-byte digest and
 * joins the 40 hex characters in groups of eight. Hex letters may be upper or lower case, and
 * equality, hashing and ordering ignore case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Adapters;
using WellaLio.Core.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents OKP Kód.
	/// </summary>
	/// <seealso href="file:///%24%7BProjectFileDir%7D/Documentation/dataType_OKP.adoc"/>
	public sealed class OKP : IEquatable<OKP>, IComparable<OKP>, IDeepCloneable<OKP>, ICloneable, IEnumerable<char> {
		#region Fields

		private readonly string _value;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid</exception>
		public OKP([NotNull] string value) {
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
			// The pattern is anchored at both ends, so surrounding spaces or a missing hyphen make
			// the value invalid.
			return value != null && Regex.IsMatch(value, "^[0-9a-fA-F]{8}-[0-9a-fA-F]{8}-[0-9a-fA-F]{8}-[0-9a-fA-F]{8}-[0-9a-fA-F]{8}$");
		}

		private static void Validate(string value) {
			if (!IsValid(value)) {
				throw new ArgumentException("Value is invalid OKP.", nameof(value));
			}
		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts string to OKP.
		/// </summary>
		public static implicit operator OKP(string value) {
			return value == null ? null : new OKP(value);
		}

		/// <summary>
		/// Converts OKP to string.
		/// </summary>
		public static implicit operator string(OKP okp) {
			return okp == null ? null : okp._value;
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// Upper-casing before hashing gives codes that differ only in hex letter case the same
			// hash, in line with Equals.
			return _value.ToUpperInvariant().GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as OKP);
		}

		public bool Equals(OKP other) {
			return Equals(this, other);
		}

		public static bool Equals(OKP x, OKP y) {
			if (ReferenceEquals(x, y)) {
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}

			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(OKP x, OKP y) {
			return Equals(x, y);
		}

		public static bool operator !=(OKP x, OKP y) {
			return !Equals(x, y);
		}

		#endregion

		#region IComparable<T>

		public int CompareTo(OKP other) {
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

		#region Create() method

		/// <exception cref="ArgumentNullException"><paramref name="pkp"/> is null</exception>
		public static OKP Create(ReceiptSignature pkp) {
			// Convert.FromBase64String throws FormatException when the signature text is not valid
			// Base64. SHA-1 always yields a 20-byte digest.
			var hash = CryptoHelper.ComputeSHA1Hash(Convert.FromBase64String(pkp));
			// The hex text of the 20-byte digest has to be exactly 40 characters, or FormatOKP
			// throws ArgumentException.
			var hex = FormatOKP(HexConverter.ToHex(hash));
			// The formatted string still goes through the constructor's validation.
			return new OKP(hex);
		}

		private static string FormatOKP([NotNull] string value) {
			if (value == null) {
				throw new ArgumentNullException(nameof(value));
			}

			// Example: 40 hex characters split into five chunks of 8 and joined with four hyphens
			// give 8 × 5 + 4 = 44 characters, which is exactly the shape IsValid expects.
			if (value.Length != 40) {
				throw new ArgumentException("40 char length expected.", nameof(value));
			}

			var chunks = StringChunker.SplitIntoChunks(value, 8);
			var hex = String.Join("-", chunks);
			return hex;
		}

		#endregion

		#region ICloneable<T>

		public OKP DeepClone() {
			// Cloning goes through the constructor, which validates the code again.
			return new OKP(_value);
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
