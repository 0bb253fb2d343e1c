using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Adapters;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Identifikátor prvotního dokladu.
	/// <para>
	/// Hodnotou prvotního dokladu může být
	/// - "KP/12345/17/5466"<br/>
	/// - "ABC123456789"<br/>
	/// - číslo kasy<br/>
	/// - "OKP".<br/>
	/// </para>
	/// </summary>
	public sealed class ReferenceReceiptId : IEquatable<ReferenceReceiptId>, IComparable<ReferenceReceiptId>, IDeepCloneable<ReferenceReceiptId>, ICloneable, IEnumerable<char>
	{
		private const byte MinLength = 1;
		private const byte MaxLength = 44;

		private readonly string _value;


		#region Constructor

		/// <exception cref="ArgumentNullException"><c>value</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Formát není správný.</exception>
		public ReferenceReceiptId(string value)
		{
			// The stored value is always classified, and for two of the formats uppercased; null
			// or unclassifiable input throws.
			this._value = ReferenceReceiptId.Normalize(value);
		}

		#endregion


		/// <summary>
		/// Délka identifikátoru.
		/// </summary>
		public int Length
		{
			get { return this._value.Length; }
		}


		/// <summary>
		/// Určuje, zda má string platný formát.
		/// </summary>
		public static bool IsValid(string value)
		{
			// IsCashRegisterCode accepts any 1 to 44 characters without control characters, so
			// this returns true whenever that last test does.
			return GarleLiaReceiptId.IsValid(value) ||
					CashRegisterDesignation.IsValid(value) ||
					ReceiptNumber.IsValidString(value) ||
					ReferenceReceiptId.IsCashRegisterCode(value);
		}

		/// <summary>
		/// Length 1 to 44 with no control characters; "KP/12345/17/5466" is 16 characters and
		/// passes.
		/// </summary>
		private static bool IsCashRegisterCode(string value)
		{
			return (value != null) &&
					(value.Length >= MinLength) &&
					(value.Length <= MaxLength) &&
					value.All(x => !Char.IsControl(x));
		}

		/// <summary>
		/// The tests run in this order and the first match decides. Digits-only text that fits
		/// ReceiptNumber is never reported as CashRegisterCode, even though IsCashRegisterCode
		/// would accept it too.
		/// </summary>
		internal static bool TryClassify(string value, out ProcessingStage format)
		{
			if (GarleLiaReceiptId.IsValid(value)) {
				format = ProcessingStage.GarleLiaReceiptId;
			}
			else if (CashRegisterDesignation.IsValid(value)) {
				format = ProcessingStage.OKP;
			}
			else if (ReceiptNumber.IsValidString(value)) {
				format = ProcessingStage.ReceiptNumber;
			}
			else if (ReferenceReceiptId.IsCashRegisterCode(value)) {
				format = ProcessingStage.CashRegisterCode;
			}
			else {
				// The out value is set only because C# requires it; callers must rely on the
				// return value.
				format = ProcessingStage.CashRegisterCode;
				return false;
			}

			return true;
		}


		/// <summary>
		/// Ověří formát identifikátoru a hodnoty ve formátu garleLia ID nebo OKP převede na velká písmena.
		/// </summary>
		public static string Normalize(string value)
		{
			// Null is rejected here, before classification.
			if (value == null) throw new ArgumentNullException(nameof(value));

			ProcessingStage format;
			if (!ReferenceReceiptId.TryClassify(value, out format)) throw new ArgumentException(WellaLio.Core.Resources.ValidationMessages.InvalidReferenceReceiptIdFormat, nameof(value));

			// Only garleLia IDs and OKP values are uppercased. Receipt numbers and cash register
			// codes keep their case, so the ordinal Equals is case-sensitive for them.
			if (format == ProcessingStage.GarleLiaReceiptId || format == ProcessingStage.OKP) {
				value = value.ToUpperInvariant();
			}

			return value;
		}


		/// <summary>
		/// Určuje, zda se jedná o platé G-Ticket_ID.
		/// </summary>
		public bool IsGarleLiaId
		{
			// Recomputed from the stored value on each access.
			get { return GarleLiaReceiptId.IsValid(_value); }
		}


		#region Casting

		/// <exception cref="ArgumentException"></exception>
		public static implicit operator ReferenceReceiptId(string value)
		{
			if (value == null) return null;

			return new ReferenceReceiptId(value);
		}

		public static implicit operator string(ReferenceReceiptId receiptId)
		{
			if(receiptId == (object)null) return null;

			return receiptId._value;
		}

		#endregion


		#region Comparing, Equals

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this._value?.GetHashCode() ?? 0;
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var receiptId = obj as ReferenceReceiptId;
			return this.Equals(receiptId);
		}

		/// <inheritdoc />
		public bool Equals(ReferenceReceiptId other)
		{
			return ReferenceReceiptId.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(ReferenceReceiptId x, ReferenceReceiptId y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x._value, y._value, StringComparison.Ordinal);
		}

		/// <inheritdoc />
		public static bool operator==(ReferenceReceiptId x, ReferenceReceiptId y)
		{
			return ReferenceReceiptId.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator!=(ReferenceReceiptId x, ReferenceReceiptId y)
		{
			return !ReferenceReceiptId.Equals(x, y);
		}

		/// <inheritdoc />
		public int CompareTo(ReferenceReceiptId other)
		{
			// Any instance sorts after null.
			if (other == null) return 1; // objekt je větší protože není null

			return String.Compare(this._value, other._value, StringComparison.Ordinal);
		}
		#endregion


		/// <inheritdoc />
		public override string ToString()
		{
			return this._value;
		}


		/// <inheritdoc />
		public ReferenceReceiptId DeepClone()
		{
			// Normalizing an already normalized value returns it unchanged, so the clone equals
			// the original.
			return new ReferenceReceiptId(this._value);
		}

		/// <inheritdoc />
		/// <exclude />
		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}

		/// <inheritdoc />
		/// <exclude />
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}


		/// <exclude />
		public IEnumerator<char> GetEnumerator()
		{
			return this._value.GetEnumerator();
		}

		/// <exclude />
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}


		/// <summary>
		/// Vytvoří <see cref="ReferenceReceiptId"/> z hodnoty <see cref="Data.ReceiptNumber"/>.
		/// </summary>
		public static ReferenceReceiptId Create(ReceiptNumber number)
		{
			// The number is written with invariant digits and then classified like any other
			// string. default(ReceiptNumber) gives "0", which fails the ReceiptNumber test and
			// falls through to the later ones.
			return new ReferenceReceiptId(number.ToString());
		}

		/// <summary>
		/// Vytvoří <see cref="ReferenceReceiptId"/> z hodnoty <see cref="Data.GarleLiaReceiptId"/>.
		/// </summary>
		public static ReferenceReceiptId Create(GarleLiaReceiptId id)
		{
			return new ReferenceReceiptId((string)id);
		}

		/// <summary>
		/// Vytvoří <see cref="ReferenceReceiptId"/> z hodnoty <see cref="CashRegisterDesignation"/>.
		/// </summary>
		public static ReferenceReceiptId Create(CashRegisterDesignation okp)
		{
			return new ReferenceReceiptId((string)okp);
		}
	}
}
