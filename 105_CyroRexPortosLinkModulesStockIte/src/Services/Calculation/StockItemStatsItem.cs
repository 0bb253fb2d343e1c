/*
 * Computes one stats row by walking a stock transfer's items for a given PLU. For each item, the
 * source side is subtracted and the destination side added. The result is a net quantity for the
 * PLU together with a summed purchase price. A side matches either directly or through its Receipt
 * components, whose quantities are scaled by the parent's quantity. The constructor then derives
 * the average price and, when a stock taking is given, copies the expected and actual quantities
 * of its matching line.
 */
using System;
using System.Diagnostics;
using System.Linq;
using CyroRex.Math;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;
using static System.Math;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal sealed class StockItemStatsItem : IStockItemStatsItem
{
	public StockItemStatsItem(StockTransfer stockTransfer, PluId pluId, StockTaking? stockTaking, Ticket? ticket)
	{
		StockTransfer = stockTransfer ?? throw new ArgumentNullException(nameof(stockTransfer));
		StockTaking = stockTaking;
		Ticket = ticket;

		// Null here means no item side yielded data for the PLU, which the constructor treats as
		// an error.
		var data = CalcData(stockTransfer, pluId);

		if (data is null)
		{
			throw new InvalidOperationException("Stock transfer could not be processed into stock item stats.");
		}

		TotalQuantity = data.Value.TotalQuantity;
		TotalPurchasePriceWithoutVat = data.Value.TotalPurchasePriceWithoutVat;
		// The average divides by the absolute quantity, so a net outflow still gives a positive
		// unit price: -3 units with a total price of 14 gives 14/3.
		AveragePurchasePriceWithoutVat = TotalPurchasePriceWithoutVat / Abs(TotalQuantity.Amount);

		// A stock-taking line matches on both PLU code and stock name, and only the first match is
		// used. Without a match, both stock-taking quantities stay null.
		var stockTakingPlu = stockTaking is not null ? stockTaking.Items.FirstOrDefault(i => i.Plu.Code == pluId.Code && i.Plu.StockName == pluId.StockName) : null;
		if (stockTakingPlu is not null)
		{
			StockTakingItemExpectedQuantity = stockTakingPlu.ExpectedQuantity;
			StockTakingItemActualQuantity = stockTakingPlu.ActualQuantity;
		}
	}

	public StockTransfer StockTransfer { get; }

	public StockTaking? StockTaking { get; }

	/// <summary>
	/// Unlike the interface, this class lets the ticket be replaced after construction.
	/// </summary>
	public Ticket? Ticket { get; set; }

	public Quantity TotalQuantity { get; }

	public Quantity? StockTakingItemExpectedQuantity { get; }

	public Quantity? StockTakingItemActualQuantity { get; }

	public Price TotalPurchasePriceWithoutVat { get; }

	public Money AveragePurchasePriceWithoutVat { get; }

	#region Calculation

	private static StockItemStatsItemData? CalcData(StockTransfer stockTransfer, PluId pluId)
	{
		if (stockTransfer is null)
		{
			throw new ArgumentNullException(nameof(stockTransfer));
		}

		// Keeps only items that contain the PLU; the IsOrContainsPlu checks below then decide
		// which side counts.
		var commonItems = stockTransfer.Items.Where(i => i.ContainsPlu(pluId));

		StockItemStatsItemData? data = null;

		foreach (var item in commonItems)
		{
			if (item.SourcePlu is { } sourcePlu && sourcePlu.IsOrContainsPlu(pluId))
			{
				var sourcePluData = CalcData(sourcePlu, pluId);
				// Subtract negates only the quantity; the purchase price is still added. Starting
				// from null, a source of 5 units at 10 and a destination of 2 units at 4 give -3
				// units at 14.
				data = StockItemStatsItemData.Subtract(data, sourcePluData);
			}

			if (item.DestinationPlu is { } destinationPlu && destinationPlu.IsOrContainsPlu(pluId))
			{
				var destinationPluData = CalcData(destinationPlu, pluId);
				data = StockItemStatsItemData.Add(data, destinationPluData);
			}
		}

		return data;
	}

	/// <summary>
	/// Returns the PLU's share of one item side. That is the side itself when it is the PLU,
	/// otherwise the sum over its matching Receipt components, otherwise null. The factor carries
	/// the product of the enclosing quantities down the nesting.
	/// </summary>
	private static StockItemStatsItemData? CalcData(StockTransferItemPlu itemPlu, PluId pluId, decimal quantityFactor = Decimal.One)
	{
		if (itemPlu.GetPluId() == pluId)
		{
			var qty = itemPlu.Quantity * quantityFactor;
			// Without a purchase price, the price becomes a Money built only from the retail
			// price's currency label.
			var price = (itemPlu.PurchasePrice * quantityFactor) ?? (Price)new Money(itemPlu.UnitRetailPrice.CurrencyLabel);
			return new StockItemStatsItemData(qty, price);
		}

		if (itemPlu.Receipt is not null)
		{
			StockItemStatsItemData? data = null;

			foreach (var receiptItem in itemPlu.Receipt.Where(i => i.IsOrContainsPlu(pluId)))
			{
				// Component quantities are scaled by the parent's amount: a side of 3 whose
				// Receipt holds 2 of the PLU yields 6.
				var receiptItemData = CalcData(receiptItem, pluId, quantityFactor * itemPlu.Quantity.Amount);
				data = StockItemStatsItemData.Add(data, receiptItemData);
			}

			return data;
		}

		// This side is neither the PLU nor has a Receipt, so it contributes nothing.
		return null;
	}

	[DebuggerDisplay("Qty = {TotalQuantity}, Purchase price = {TotalPurchasePriceWithoutVat}")]
	private struct StockItemStatsItemData
	{
		public StockItemStatsItemData(Quantity totalQuantity, Money totalPurchasePriceWithoutVat)
		{
			TotalQuantity = totalQuantity;
			TotalPurchasePriceWithoutVat = totalPurchasePriceWithoutVat;
		}

		public Quantity TotalQuantity { get; }

		public Money TotalPurchasePriceWithoutVat { get; }

		public static StockItemStatsItemData? Add(StockItemStatsItemData? x, StockItemStatsItemData? y)
		{
			// Null acts as an empty value: two nulls stay null, and a single null returns the
			// other operand unchanged.
			if (x is null && y is null)
			{
				return null;
			}

			if (x is not null && y is not null)
			{
				// Only the right operand's amount is added, so the result keeps the left operand's
				// quantity and money types.
				var totalQuantity = x.Value.TotalQuantity + y.Value.TotalQuantity.Amount;
				var totalPurchasePriceWithoutVat = x.Value.TotalPurchasePriceWithoutVat + y.Value.TotalPurchasePriceWithoutVat.Amount;
				return new StockItemStatsItemData(totalQuantity, totalPurchasePriceWithoutVat);
			}

			return x ?? y ?? null;
		}

		internal static StockItemStatsItemData? Subtract(StockItemStatsItemData? x, StockItemStatsItemData? y)
			=> Add(x, y?.InvertQuantity());

		private StockItemStatsItemData InvertQuantity()
			=> new(TotalQuantity * Decimal.MinusOne, TotalPurchasePriceWithoutVat);
	}

	#endregion Calculation
}
