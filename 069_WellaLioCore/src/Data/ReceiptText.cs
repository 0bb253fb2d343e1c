using System;
using System.Linq;
using App.Text;

namespace WellaLio.Core.Data
{
	public sealed class ReceiptText: Text
	{
		/// <exception cref="ArgumentNullException"><c>text</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><c>text</c> obsahuje nepovolené znaky nebo má špatnou délku atd.</exception>
		public ReceiptText(string text)
			: base(text)
		{
			ReceiptText.Validate(text);
		}


		private static void Validate(string text)
		{
			// Unlike the other text types, this exception carries no parameter name.
			if (!IsValid(text)) throw new ArgumentException(StringTable.GetString315());
		}

		/// <summary>
		/// Určuje, zda je text v platném formátu.
		/// </summary>
		public static bool IsValid(string text)
		{
			// No length limit: the empty string is valid, and only null or a disallowed character
			// fails.
			return text != null &&
					text.All(IsValid);
		}

		/// <summary>
		/// Určuje zda je zadaný znak povolen pro samotnou textaci příjmového / paragonového dokladu.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool IsValid(char c)
		{
			// Besides CR and LF, this type also accepts the control characters 0x1A, 0x1E and
			// 0x1F; every other control character is rejected.
			return
				!Char.IsControl(c) || // je  znak (ne-control char)
				c == '\r' || // řádková návratka
				c == '\n' || // nový řádek
				c == (char)0x1A || // SUB
				c == (char)0x1E || // RS
				c == (char)0x1F; // US
		}


		#region Casting

		/// <exception cref="ArgumentNullException"><c>name</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><c>name</c> obsahuje nepovolené znaky nebo má špatnou délku</exception>
		public static implicit operator ReceiptText(string value)
		{
			// Null stays null.
			if (value == null) return null;

			return new ReceiptText(value);
		}

		public static implicit operator string(ReceiptText text)
		{
			return text?.Value;
		}

		#endregion


		#region Comparing, Equality

		public override int GetHashCode()
		{
			// A null Value hashes to 0.
			return this.Value?.GetHashCode() ?? 0;
		}

		public override bool Equals(object obj)
		{
			var receiptItemName = obj as ReceiptText;
			return this.Equals(receiptItemName);
		}

		public bool Equals(ReceiptText other)
		{
			return ReceiptText.Equals(this, other);
		}

		public static bool Equals(ReceiptText x, ReceiptText y)
		{
			if (x == (object)y) return true;
			if ((Text)x == null || (Text)y == null) return false;

			return String.Equals(x.Value, y.Value, StringComparison.Ordinal);
		}

		#endregion


		/// <summary>
		/// Copies by validating the same value again.
		/// </summary>
		internal ReceiptText Duplicate()
		{
			return new ReceiptText(this.Value);
		}
	}
}
