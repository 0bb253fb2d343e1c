/*
 * Turns one stock transfer into the quantity and purchase price it moved for a single PLU, with an
 * optional stock taking and ticket attached. The constructor calls the transfer-level CalcData,
 * which walks the transfer's items, subtracting source sides and adding destination sides. Each
 * side goes through the item-level CalcData, which either matches the PLU directly or descends
 * into its Receipt components with a growing quantity factor. Partial results are combined as
 * nullable StockItemStatsItemData values, where null means nothing was found yet. The constructor
 * then derives the average price and copies expected and actual counts from the matching
 * stock-taking line.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using System;
using System.Diagnostics;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
    internal sealed class StockItemStatsItem : IStockItemStatsItem
    {
        public StockItemStatsItem(
            StockTransfer stockTransfer,
            PluId pluId,
            StockTaking stockTaking,
            Ticket ticket)
        {
            // Only the transfer is required; stockTaking and ticket may be null and are stored as
            // given.
            StockTransfer = stockTransfer ?? throw new ArgumentNullException(nameof(stockTransfer));
            StockTaking = stockTaking;
            Ticket = ticket;

            var data = CalcData(stockTransfer, pluId);

            // Null means no item side of the transfer resolved to the PLU, either directly or
            // through a Receipt.
            if (data == null)
                throw new InvalidOperationException("Stock transfer could not be processed into stock item stats.");

            TotalQuantity = data.Value.TotalQuantity;
            TotalPurchasePriceWithoutVat = data.Value.TotalPurchasePriceWithoutVat;
            // The absolute value keeps the average's sign equal to the total price's sign; for
            // example, a total price of 3 over a quantity of -2 gives 1.5.
            AveragePurchasePriceWithoutVat = TotalPurchasePriceWithoutVat / System.Math.Abs(TotalQuantity.Amount);

            // The stock-taking line must match both Code and StockName; without a taking or a
            // matching line, both counts stay null.
            var stockTakingItem = stockTaking?.Items.FirstOrDefault(
                i => i.Plu.Code == pluId.Code && i.Plu.StockName == pluId.StockName);

            if (stockTakingItem != null)
            {
                StockTakingItemExpectedQuantity = stockTakingItem.ExpectedQuantity;
                StockTakingItemActualQuantity = stockTakingItem.ActualQuantity;
            }
        }

        public StockTransfer StockTransfer { get; }

        public StockTaking StockTaking { get; }

        public Ticket Ticket { get; set; }

        public Math.Quantity TotalQuantity { get; }

        public Math.Quantity? StockTakingItemExpectedQuantity { get; }

        public Math.Quantity? StockTakingItemActualQuantity { get; }

        public Math.Money TotalPurchasePriceWithoutVat { get; }

        public Math.Money AveragePurchasePriceWithoutVat { get; }

        /// <summary>
        /// Folds all items of the transfer that contain the PLU into one running total and returns
        /// null when none of them contributed.
        /// </summary>
        private static StockItemStatsItemData? CalcData(StockTransfer stockTransfer, PluId pluId)
        {
            if (stockTransfer == null)
                throw new ArgumentNullException(nameof(stockTransfer));

            var orderStockTransferItems = stockTransfer.Items
                .Where(i => i.ContainsPlu(pluId));

            StockItemStatsItemData? data = null;
            foreach (var orderStockTransferItem in orderStockTransferItems)
            {
                // Ak existuje source item, treba odobrať (obmedzit) množstvo v sklade.
                var sourceItemPlu = orderStockTransferItem.SourcePlu;
                if (sourceItemPlu != null && sourceItemPlu.IsOrContainsPlu(pluId))
                {
                    var sourceData = CalcData(sourceItemPlu, pluId);
                    // Example: with nothing accumulated yet, a source side of 5 units at price 10
                    // yields quantity -5 and price 10.
                    data = StockItemStatsItemData.Subtract(data, sourceData);
                }

                // Ak existuje destination item, treba pripočítať (zvýšit) množstvo v sklade.
                var destinationItemPlu = orderStockTransferItem.DestinationPlu;
                if (destinationItemPlu != null && destinationItemPlu.IsOrContainsPlu(pluId))
                {
                    var destinationData = CalcData(destinationItemPlu, pluId);
                    // A destination side is added unchanged, so both quantity and price grow.
                    data = StockItemStatsItemData.Add(data, destinationData);
                }
            }

            return data;
        }

        /// <summary>
        /// quantityFactor is the product of the Quantity amounts of all enclosing Receipt levels
        /// and starts at 1 for a top-level item.
        /// </summary>
        private static StockItemStatsItemData? CalcData(StockTransferItemPlu itemPlu, PluId pluId, decimal quantityFactor = 1)
        {
            // Musí sa rozlišovať medzi quantity a quantityFactor
            //
            // Predstavme si nasledovný recept: 100g Mäsa použijeme na výrobu Klobásy (uvedomme si, že retailPrice receptu je 0EUR)
            // Záznamy pre sklad vyzerajú nasledovne:
            // - STOCK_TRANSFER;  MEAT; 100g; 1.0EUR/kg
            // - STOCK_TRANSFER;  SAUSAGE; 120g; 15EUR/kg; RECEIPT => MEAT; 100g; 0EUR/kg
            //
            // Teraz nás zaujíma koľko Mäsa (MEAT) a akú cenu vstupu sme spotreboali
            // na základe pohybov skladu SAUSAGE.

            // !!! Vychádza sa z predpokladu, že receipt option vždy ráta s explicitným zadaním receptu. !!! //

            if (itemPlu.GetPluId() == pluId)
            {
                // Example: a component of quantity 0.1 inside an item of quantity 2 arrives with
                // factor 2, so 0.2 of the PLU is counted and the component's purchase price is
                // doubled.
                var totalQuantity = itemPlu.Quantity * quantityFactor;
                // When no purchase price is recorded, a Money built from only the retail price's
                // currency label is used, so the result still carries a currency.
                var purchasePriceWithoutVat = itemPlu.PurchasePriceWithoutVat * quantityFactor
                    ?? new Math.Money(itemPlu.UnitRetailPrice.CurrencyLabel);

                return new StockItemStatsItemData(totalQuantity, purchasePriceWithoutVat);
            }
            else if (itemPlu.Receipt != null)
            {
                StockItemStatsItemData? data = null;

                // Only receipt components that are or contain the PLU are followed, and nested
                // levels multiply the factor again; for example, 2 and then 3 gives 6.
                var itemPluReceipts = itemPlu.Receipt.Where(i => i.IsOrContainsPlu(pluId));
                foreach (var itemPluReceipt in itemPluReceipts)
                {
                    var receiptData = CalcData(itemPluReceipt, pluId, quantityFactor * itemPlu.Quantity.Amount);
                    data = StockItemStatsItemData.Add(data, receiptData);
                }
                return data;
            }

            // A line that neither is the PLU nor has a Receipt contributes nothing.
            return null;
        }

        [DebuggerDisplay("Qty = {TotalQuantity}, Purchase price = {TotalPurchasePriceWithoutVat}")]
        private struct StockItemStatsItemData
        {
            public StockItemStatsItemData(Math.Quantity totalQuantity, Math.Money totalPurchasePriceWithoutVat)
            {
                TotalQuantity = totalQuantity;
                TotalPurchasePriceWithoutVat = totalPurchasePriceWithoutVat;
            }

            public Math.Quantity TotalQuantity { get; }

            public Math.Money TotalPurchasePriceWithoutVat { get; }

            /// <summary>
            /// Null acts as the identity: two nulls give null, one null gives the other operand,
            /// and two values sum their quantities and prices by adding the Amount of y onto the
            /// value of x.
            /// </summary>
            public static StockItemStatsItemData? Add(StockItemStatsItemData? x, StockItemStatsItemData? y)
            {
                if (!x.HasValue && !y.HasValue)
                    return null;

                if (x.HasValue && y.HasValue)
                {
                    var totalQuantity = x.Value.TotalQuantity + y.Value.TotalQuantity.Amount;
                    var totalPurchasePriceWithoutVat = x.Value.TotalPurchasePriceWithoutVat + y.Value.TotalPurchasePriceWithoutVat.Amount;
                    return new StockItemStatsItemData(totalQuantity, totalPurchasePriceWithoutVat);
                }

                return x ?? y;
            }

            /// <summary>
            /// Example: x of quantity 5 and price 10 minus y of quantity 2 and price 4 gives
            /// quantity 3 and price 14; a null y returns x unchanged.
            /// </summary>
            internal static StockItemStatsItemData? Subtract(StockItemStatsItemData? x, StockItemStatsItemData? y)
            {
                // Odčítanie sa rieši pripočítaním hodnoty s opačným množstvom,
                // nákupná cena sa pritom nemení.

                var invertedY = y?.InvertQuantity();
                return StockItemStatsItemData.Add(x, invertedY);
            }

            private StockItemStatsItemData InvertQuantity() =>
                new StockItemStatsItemData(TotalQuantity * -1, TotalPurchasePriceWithoutVat);
        }
    }
}
