using System;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Primitives
{
	/// <summary>
	/// Represents a text that can be printed in a receipt.
	/// </summary>
	public sealed class ReceiptText : Text
	{
		/// <exception cref="ArgumentException" />
		public ReceiptText(string text) : base(text)
		{
			// The base constructor runs first, so null text throws ArgumentNullException before
			// this check.
			Validate(text);
		}

		/// <exception cref="ArgumentException" />
		private static void Validate(string text)
		{
			if (!IsValid(text))
			{
				throw new ArgumentException("Nepovolený formát textu.");
			}
		}


		/// <summary>
		/// Checks whether if the <paramref name="text"/> is valid.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static bool IsValid(string text)
		{
			return text != null && text.All(IsValid);
		}

		/// <summary>
		/// Checks whether if the <paramref name="c"/> is valid.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool IsValid(char c)
		{
			// CR and LF are allowed so text can span lines. Tab and other control characters are
			// rejected: "a\r\nb" is valid, "a\tb" is not. An empty string is valid.
			return !char.IsControl(c) || c is '\r' or '\n';
		}


		public static implicit operator ReceiptText(string value)
		{
			// Null converts to null rather than throwing. Non-null text with a control character
			// throws ArgumentException.
			if (value is null)
			{
				return null;
			}
			return new ReceiptText(value);
		}

		public static implicit operator string(ReceiptText text)
		{
			return text?.Value;
		}


		public override int GetHashCode() => Value?.GetHashCode() ?? 0;

		public override bool Equals(object obj) => Equals(obj as ReceiptText);

		public bool Equals(ReceiptText other) => Equals(this, other);

		public static bool Equals(ReceiptText x, ReceiptText y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			// This class compares ordinally, whereas the base Text compares with the current
			// culture.
			return
				x != null && y != null &&
				string.Equals(x.Value, y.Value, StringComparison.Ordinal)
			;
		}

		internal ReceiptText DeepClone()
		{
			return new ReceiptText(this.Value);
		}
	}
}
