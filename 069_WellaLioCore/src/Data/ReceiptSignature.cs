using System;
using System.Collections.Generic;
using System.Collections;
using WellaLio.Core.Helpers;
using System.Text;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Podpisový kód poplatníka (PKP).
	/// Obsahuje právě 344 znaků v kódování base64.
	/// <para>
	/// PKP kód může být vygenerován z pokladního certifikátu.
	/// </para>
	/// </summary>
	public sealed class ReceiptSignature : IEquatable<ReceiptSignature>, IComparable<ReceiptSignature>, IDeepCloneable<ReceiptSignature>, ICloneable, IEnumerable<char>
	{
		/// <summary>
		/// Always a validated 344-character base64 string once the constructor returns; never
		/// changed afterwards.
		/// </summary>
		private readonly string _value;

		/// <summary>
		/// Popisuje platnou délku textu v kódování base64.
		/// </summary>
		public const ushort ValueLength = 344;

		#region Constructor

		/// <exception cref="ArgumentNullException"><c>value</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException">vstupní string není v platném formátu</exception>
		public ReceiptSignature(string value)
		{
			if (value == null) throw new ArgumentNullException(nameof(value));

			Validate(value);

			this._value = value;
		}

		#endregion


		/// <summary>
		/// Délka PKP kódu.
		/// </summary>
		public int Length
		{
			get { return this._value.Length; }
		}


		/// <summary>
		/// Určuje, zda má string platný formát PKP kódu.
		/// </summary>
		/// <exception cref="ArgumentNullException"><c>value</c> is <c>null</c></exception>
		public static bool IsValid(string value)
		{
			if (value == null) throw new ArgumentNullException(nameof(value));

			var isBase64 = ValidationHelper.IsBase64(value);
			// Both checks must hold. 344 is the base64 length of 256 bytes: ceil(256 / 3) = 86
			// groups of 4 characters.
			var matchesLength = value.Length == ValueLength;

			return isBase64 && matchesLength;
		}

		/// <exception cref="ArgumentException"></exception>
		private static void Validate(string value)
		{
			if (!IsValid(value)) throw new ArgumentException(StringTable.GetString010(), nameof(value));
		}


		#region Casting

		public static implicit operator ReceiptSignature(string value)
		{
			// A null string converts to a null reference instead of throwing, so optional values
			// pass through the conversion.
			if (value == null) return null;

			return new ReceiptSignature(value);
		}

		public static implicit operator string(ReceiptSignature pkp)
		{
			// ReSharper disable once CompareNonConstrainedGenericWithNull
			if (pkp == (object)null) return null;

			return pkp._value;
		}

		#endregion


		#region Comparing, Equality

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Hash of the exact string, consistent with the ordinal, case-sensitive Equals.
			return this._value.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var pkp = obj as ReceiptSignature;
			return this.Equals(pkp);
		}

		/// <inheritdoc />
		public bool Equals(ReceiptSignature other)
		{
			return ReceiptSignature.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(ReceiptSignature x, ReceiptSignature y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			// Reference comparisons through object, for the same reason; after this line both
			// sides are non-null.
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x._value, y._value, StringComparison.Ordinal);
		}

		/// <inheritdoc />
		public static bool operator ==(ReceiptSignature x, ReceiptSignature y)
		{
			return ReceiptSignature.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(ReceiptSignature x, ReceiptSignature y)
		{
			return !ReceiptSignature.Equals(x, y);
		}


		/// <inheritdoc />
		public int CompareTo(ReceiptSignature other)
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
		public ReceiptSignature DeepClone()
		{
			// The copy goes through validation again. Strings are immutable, so sharing the same
			// string keeps the clone independent.
			return new ReceiptSignature(this._value);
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
		/// Metoda generuje PKP ze zadaného vstupního vstupních hodnot
		/// na základě metodology popsané v Podrobném návodu pro regisrace pokladen
		/// (kapitola 11.5.3 PKP – Podpisový kód poplatníka).
		/// </summary>
		/// <param name="context">Parametry pro výpočet PKP.</param>
		/// <param name="certificate">Certifikát použitý pro generování PKP.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public static ReceiptSignature Create(GeneratePKPContext context, Certificate certificate)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			if (certificate == null) throw new ArgumentNullException(nameof(certificate));

			var encoding = Encoding.UTF8;

			// The signed input is the UTF-8 text of the joined receipt fields. It is hashed with
			// SHA-256 first, and only that hash is passed to the certificate for signing.
			var inputs = GetConcatenatedPKPInputs(context);
			var hash = CryptoHelper.ComputeSHA256Hash(inputs, encoding);

			// The base64 result goes back through the constructor, so a signature that does not
			// encode to exactly 344 characters throws ArgumentException here.
			var pkpValue = Convert.ToBase64String(certificate.Sign(hash));

			return new ReceiptSignature(pkpValue);
		}

		/// <exception cref="ArgumentNullException"><c>c</c> is <c>null</c></exception>
		private static string GetConcatenatedPKPInputs(GeneratePKPContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));

			var createdAt = DateTimeHelper.ToInvariantString(context.Receipt.CreatedAt);
			var type = Stringify(context.Receipt.Type);
			var amount = context.Receipt.Amount.ToString();

			// The field order and the "|" separator are part of the signed input: DIC, cash
			// register code, type letter, receipt number, creation time, amount. Reordering them
			// or formatting any field differently gives a different hash and so a different code.
			return String.Join("|", context.DIC, context.Receipt.CashRegisterCode, type,
								context.Receipt.Number, createdAt, amount);
		}

		/// <exception cref="ArgumentOutOfRangeException"><c>type</c> is not a valid <see cref="ReceiptType"/> value.</exception>
		public static string Stringify(ReceiptType receiptType)
		{
			// Two pairs share a letter. CashRegister and Paragon both give "P", and Invoice and
			// InvoiceParagon both give "F", so the signature input cannot tell them apart.
			switch (receiptType)
			{
				case ReceiptType.CashRegister:
				case ReceiptType.Paragon:
					return "P";
				case ReceiptType.Invoice:
				case ReceiptType.InvoiceParagon:
					return "F";
				case ReceiptType.Invalid:
					return "I";
				case ReceiptType.Withdraw:
					return "V";
				case ReceiptType.Deposit:
					return "L";
				default:
					// Any value outside the listed members throws, including an integer cast to
					// ReceiptType.
					throw new ArgumentOutOfRangeException("Unsupported receipt type");
			}
		}
	}
}
