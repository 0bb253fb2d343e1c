using System;
using System.Linq;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Položka v tržbě.
	/// </summary>
	public sealed class ReceiptItemName: Text, IDeepCloneable<ReceiptItemName>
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
		public ReceiptItemName(string text)
			: base(text)
		{
			// Runs after the base constructor. Null or invalid text throws here, so no instance is
			// left holding an invalid value.
			ReceiptItemName.Validate(text);
		}


		/// <exception cref="ArgumentException"></exception>
		private static void Validate(string text)
		{
			if (!IsValid(text)) throw new ArgumentException(StringTable.GetString313(), nameof(text));
		}

		/// <summary>
		/// Určuje, zda je text v platném formátu.
		/// </summary>
		public static bool IsValid(string text)
		{
			// The 1 to 255 length counts UTF-16 code units; the empty string is rejected.
			return text != null &&
					(text.Length >= MinLength) && (text.Length <= MaxLength) &&
					text.All(IsValid);
		}

		/// <summary>
		/// Určuje zda je zadaný znak povolen pro samotnou Položku v tržbě.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool IsValid(char c)
		{
			// Every control character except CR and LF is rejected, so a tab or NUL makes the name
			// invalid.
			return
				!Char.IsControl(c) || // je  znak (ne-control char)
				c == '\r' || // řádková návratka
				c == '\n'; // nový řádek
		}


		#region Casting

		/// <exception cref="ArgumentNullException"><c>text</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException"><c>text</c> obsahuje nepovolené znaky nebo má špatnou délku</exception>
		public static implicit operator ReceiptItemName(string value)
		{
			// Null maps to null rather than throwing.
			if (value == null) return null;

			return new ReceiptItemName(value);
		}

		public static implicit operator string(ReceiptItemName name)
		{
			return name?.Value;
		}

		#endregion


		#region Comparing, Equality

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Ordinal, case-sensitive hash to match Equals.
			return this.Value.GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var receiptItemName = obj as ReceiptItemName;
			return this.Equals(receiptItemName);
		}

		/// <inheritdoc />
		public bool Equals(ReceiptItemName other)
		{
			return ReceiptItemName.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(ReceiptItemName x, ReceiptItemName y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			// Both comparisons are by reference through object, which avoids recursing into the
			// overloaded ==.
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x.Value, y.Value, StringComparison.Ordinal);
		}

		/// <inheritdoc />
		public static bool operator==(ReceiptItemName x, ReceiptItemName y)
		{
			return ReceiptItemName.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator!=(ReceiptItemName x, ReceiptItemName y)
		{
			return !ReceiptItemName.Equals(x, y);
		}
		#endregion


		/// <inheritdoc />
		public ReceiptItemName DeepClone()
		{
			// The copy runs validation again.
			return new ReceiptItemName(this.Value);
		}
	}
}
