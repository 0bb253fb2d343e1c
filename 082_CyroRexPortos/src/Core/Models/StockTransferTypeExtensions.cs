using System;

namespace CyroRex.Portos.Core.Models
{
	public static class StockTransferTypeExtensions
	{
		/// <summary>
		/// Receipt items may not carry a source PLU; any type not listed, including Unknown, throws
		/// rather than defaulting.
		/// </summary>
		public static bool IsItemWithSourcePluAllowed(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.Receipt:
					return false;
				case StockTransferType.DeliveryBill:
				case StockTransferType.Invoice:
				case StockTransferType.SaleBill:
				case StockTransferType.TransferBill:
				case StockTransferType.Uncommissioning:
					return true;

				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Delivery, sale and invoice documents may not carry a destination PLU; unlisted types
		/// throw.
		/// </summary>
		public static bool IsItemWithDestinationPluAllowed(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.DeliveryBill:
				case StockTransferType.SaleBill:
				case StockTransferType.Invoice:
					return false;

				case StockTransferType.Receipt:
				case StockTransferType.TransferBill:
				case StockTransferType.Uncommissioning:
					return true;

				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Unlisted types fall back to the enum name instead of throwing, so new types still get a
		/// label.
		/// </summary>
		public static string GetDescription(this StockTransferType type)
		{
			switch (type)
			{
				case StockTransferType.Uncommissioning:
					return "Korekcia po inventúre";
				case StockTransferType.Receipt:
					return "Príjemka";
				case StockTransferType.Invoice:
					return "Faktúra";
				case StockTransferType.DeliveryBill:
					return "Výdajka";
				case StockTransferType.SaleBill:
					return "Predajka";
				case StockTransferType.TransferBill:
					return "Presunka";

				default:
					return type.ToString();
			}
		}
	}
}
