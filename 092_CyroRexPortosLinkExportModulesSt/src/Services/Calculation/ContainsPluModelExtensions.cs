/*
 * Extension methods that test whether a stock transfer, one of its items, or a stock taking
 * involves a given PLU. A PLU matches only when both its code and its stock name are equal to
 * those in the PluId.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
	internal static class ContainsPluModelExtensions
	{
		public static bool ContainsPlu(this StockTransfer self, PluId pluId)
		{
			if (self is null)
				throw new ArgumentNullException(nameof(self));

			return self.Items.Any(i => i.ContainsPlu(pluId));
		}

		public static bool ContainsPlu(this StockTransferItem self, PluId pluId)
		{
			if (self is null)
				throw new ArgumentNullException(nameof(self));

			// A missing source or destination side counts as no match, so an item with both sides
			// null never matches.
			return
				(self.SourcePlu?.IsOrContainsPlu(pluId) ?? false)
				|| (self.DestinationPlu?.IsOrContainsPlu(pluId) ?? false);
		}

		/// <summary>
		/// Recursive: the PLU matches if it is the wanted PLU itself, or if any entry of its
		/// Receipt does, however deeply nested. A null Receipt ends the search with false.
		/// </summary>
		public static bool IsOrContainsPlu(this StockTransferItemPlu self, PluId pluId)
		{
			if (self is null)
				throw new ArgumentNullException(nameof(self));

			return
				self.Code == pluId.Code
				&& self.StockName == pluId.StockName
				? true
				: self.Receipt?.Any(i => i.IsOrContainsPlu(pluId)) ?? false;
		}

		public static bool ContainsPlu(this StockTaking self, PluId pluId)
		{
			if (self is null)
				throw new ArgumentNullException(nameof(self));

			// Stock takings are checked only against their direct item PLUs, with no descent into
			// receipts.
			return self.Items.Any(i => i.Plu.Code == pluId.Code && i.Plu.StockName == pluId.StockName);
		}
	}
}
