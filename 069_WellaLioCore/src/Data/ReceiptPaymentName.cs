using System;
using System.Linq;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Text dokumentu.
	/// </summary>
	public sealed class ReceiptPaymentName: Text, IDeepCloneable<ReceiptPaymentName>
	{
		/// <summary>
		/// Minimální délka textu.
		/// </summary>
		public const byte MinLength = 1;

		/// <summary>
		/// Maximální délka textu.
		/// </summary>
		public const byte MaxLength = 255;


		/// <exception cref="ArgumentNullException"><c>text</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><c>text</c> obsahuje nepovolené znaky nebo má špatnou délku atd.</exception>
		public ReceiptPaymentName(string name)
			: base(name)
		{
			// Validation follows the base constructor, so any text failing IsValid throws before
			// the instance can be used.
			ReceiptPaymentName.Validate(name);
		}


		/// <exception cref="ArgumentException"></exception>
		private static void Validate(string name)
		{
			if (!IsValid(name)) throw new ArgumentException(StringTable.GetString314(), nameof(name));
		}

		/// <summary>
		/// Určuje, zda je text v platném formátu.
		/// </summary>
		public static bool IsValid(string name)
		{
			// Between 1 and 255 UTF-16 code units; the empty string fails.
			return name != null &&
					(name.Length >= MinLength) && (name.Length <= MaxLength) &&
					name.All(IsValid);
		}

		/// <summary>
		/// Určuje zda je zadaný znak povolen pro samotnou textaci příjmového / paragonového dokladu.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool IsValid(char c)
		{
			// Control characters are rejected apart from CR and LF, so a tab fails validation.
			return
				!Char.IsControl(c) || // je  znak (ne-control char)
				c == '\r' || // řádková návratka
				c == '\n'; // nový řádek
		}


		#region Casting

		/// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><c>name</c> obsahuje nepovolené znaky nebo má špatnou délku</exception>
		public static implicit operator ReceiptPaymentName(string name)
		{
			// A null string yields a null reference.
			if (name == null) return null;

			return new ReceiptPaymentName(name);
		}

		public static implicit operator string(ReceiptPaymentName paymentName)
		{
			return paymentName?.Value;
		}

		#endregion


		#region Comparing, Equality

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Case-sensitive ordinal hash, consistent with Equals.
			return this.Value.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var receiptPaymentName = obj as ReceiptPaymentName;
			return this.Equals(receiptPaymentName);
		}

		/// <inheritdoc />
		public bool Equals(ReceiptPaymentName other)
		{
			return ReceiptPaymentName.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(ReceiptPaymentName x, ReceiptPaymentName y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			// Reference checks through object keep this from calling the overloaded == again.
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x.Value, y.Value, StringComparison.Ordinal);
		}

		/// <inheritdoc />
		public static bool operator==(ReceiptPaymentName x, ReceiptPaymentName y)
		{
			return ReceiptPaymentName.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator!=(ReceiptPaymentName x, ReceiptPaymentName y)
		{
			return !ReceiptPaymentName.Equals(x, y);
		}
		#endregion


		/// <inheritdoc />
		public ReceiptPaymentName DeepClone()
		{
			// The copy is validated again.
			return new ReceiptPaymentName(this.Value);
		}
	}
}
