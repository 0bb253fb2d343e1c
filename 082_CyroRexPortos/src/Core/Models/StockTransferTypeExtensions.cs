/*
 * Maps each stock transfer type to two rules and a display label: whether its items may carry a
 * source PLU, and whether they may carry a destination PLU. StockTransferBuilder.AddItem uses the
 * two PLU rules to reject items.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
	public static class StockTransferTypeExtensions
	{
		public static bool IsItemWithSourcePluAllowed(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.Income:
					return false;
				case StockTransferType.Outcome:
				case StockTransferType.Invoice:
				case StockTransferType.Sale:
				case StockTransferType.Transfer:
				case StockTransferType.Correction:
					return true;

				// Any type not listed here throws, and so does Unknown, which the builder refuses
				// in its constructor. A new enum member therefore has to be added to both PLU
				// switches.
				default:
					throw new NotImplementedException();
			}
		}

		public static bool IsItemWithDestinationPluAllowed(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.Outcome:
				case StockTransferType.Sale:
				case StockTransferType.Invoice:
					return false;

				case StockTransferType.Income:
				case StockTransferType.Transfer:
				case StockTransferType.Correction:
					return true;

				default:
					throw new NotImplementedException();
			}
		}

		public static string GetDescription(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.Correction:
					return "Korekcia po inventúre";
				case StockTransferType.Income:
					return "Príjemka";
				case StockTransferType.Invoice:
					return "Faktúra";
				case StockTransferType.Outcome:
					return "Výdajka";
				case StockTransferType.Sale:
					return "Predajka";
				case StockTransferType.Transfer:
					return "Presunka";

				// Unlisted values such as Unknown fall back to the enum name instead of throwing.
				default:
					return type.ToString();
			}
		}
	}
}
