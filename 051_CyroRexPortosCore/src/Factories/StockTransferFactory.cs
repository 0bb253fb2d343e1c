/*
 * Builds stock transfer documents from two sources. A sale ticket becomes a Sale transfer whose
 * items set only SourcePlu. Each ticket line is resolved against the PLU repository, and a stored
 * receipt is expanded recursively into nested StockTransferItemPlu entries, with VAT rates taken
 * from the supplied array. A closed stock taking becomes a Correction transfer holding one item
 * for each counted line whose quantity differs. Surplus lines go to DestinationPlu and shortages
 * to SourcePlu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Factories
{
    using Models;
    using Portos.Core.Interfaces;
    using Extensions;
    using Interfaces.Repositories;

    public class StockTransferFactory : IStockTransferFactory
    {
        /// <summary>
        /// Repository of stored PLU records, queried once for each ticket line and once for each
        /// receipt component at every nesting level.
        /// </summary>
        private readonly IPluRepository plus;

        public StockTransferFactory(IPluRepository plus)
        {
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        /// <summary>
        /// Arguments are checked in the order userInfo, ticket, ticket emptiness, vats. Lines with
        /// zero quantity are dropped, and so are lines whose PLU is anonymous or not found, so the
        /// result can hold fewer items than the ticket, or none.
        /// </summary>
        public async Task<StockTransfer> CreateStockTransfer(Ticket ticket, Vat[] vats, UserInfo userInfo, CancellationToken cancellationToken)
        {
            if (userInfo is null)
            {
                throw new ArgumentNullException(nameof(userInfo));
            }

            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            if (ticket.IsEmpty)
            {
                throw new ArgumentException("Non-empty ticket expected.", nameof(ticket));
            }

            if (vats is null)
            {
                throw new ArgumentNullException(nameof(vats));
            }

            // One local DateTime.Now value is used for creation, closing and document date, so the
            // transfer is created already closed and all three timestamps match exactly.
            var now = DateTime.Now;

            var result = new StockTransfer
            {
                Type = StockTransferType.Sale,
                CreatedAt = now,
                CreatedBy = userInfo,
                ClosedAt = now,
                ClosedBy = userInfo,
                CurrencyLabel = ticket.CurrencyLabel,
                DocumentDate = now,
                Meta = new Dictionary<string, string> { { "ticketId", ticket.Id } }
            };

            // The loop below adds items through this reference to result.Items.
            var stockTransferItems = result.Items;

            var ticketItems = ticket.Items
                .Where(i => !i.HasZeroQuantity())
                .ToArray();

            // The ticket-wide discount is applied to each line's unit price by
            // GetUnitPriceAfterDiscount. The built item then carries DiscountRate.Zero because the
            // discount is already inside the price.
            var ticketDiscountRate = ticket.DiscountRate;

            foreach (var ticketItem in ticketItems)
            {
                // Lookups are awaited one at a time, so repository calls run sequentially and the
                // items keep the ticket's line order.
                var stockTransferItemPlu = await GetStockTransferItemPluOrDefault(ticketItem, ticketDiscountRate, vats, cancellationToken);

                if (stockTransferItemPlu != null)
                {
                    var stockTransferItem = new StockTransferItem
                    {
                        DestinationPlu = null,
                        SourcePlu = stockTransferItemPlu
                    };

                    stockTransferItems.Add(stockTransferItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for an anonymous PLU or an id the repository does not know. Code, name,
        /// VAT, stock name and the discount flag come from the ticket's PLU snapshot. Type and
        /// purchase price come from the stored record.
        /// </summary>
        private async Task<StockTransferItemPlu> GetStockTransferItemPluOrDefault(TicketItem ticketItem, DiscountRate ticketDiscountRate, Vat[] vats, CancellationToken cancellationToken)
        {
            StockTransferItemPlu result = null;

            if (ticketItem is null)
            {
                throw new ArgumentNullException(nameof(ticketItem));
            }

            if (vats is null)
            {
                throw new ArgumentNullException(nameof(vats));
            }

            var ticketItemPlu = ticketItem.Plu;

            if (!ticketItemPlu.IsAnonymous)
            {
                var id = PluId.Create(ticketItemPlu);
                var plu = await plus.Get(id, cancellationToken);

                if (plu != null)
                {
                    // The average purchase price is preferred. The last purchase price is used
                    // only when the average is null, and the result can still be null if both are.
                    var unitPurchasePrice = plu.AveragePurchasePrice ?? plu.LastPurchasePrice;
                    var type = plu.Type;
                    var unitRetailPrice = ticketItem.GetUnitPriceAfterDiscount(ticketDiscountRate);

                    result = new StockTransferItemPlu
                    {
                        Code = ticketItemPlu.Code,
                        DiscountRate = DiscountRate.Zero,
                        IsDiscountAllowed = ticketItemPlu.IsDiscountAllowed,
                        Name = ticketItemPlu.Name,
                        Note = null,
                        UnitPurchasePrice = unitPurchasePrice,
                        Quantity = ticketItem.Quantity,
                        UnitRetailPrice = unitRetailPrice,
                        StockName = ticketItemPlu.StockName,
                        Type = type,
                        Vat = ticketItemPlu.VatInfo,
                        Receipt = null
                    };

                    // With a null Receipt, the ?. gives null and the comparison is false. An empty
                    // receipt also fails the check. In both cases result.Receipt stays null
                    // instead of becoming an empty list.
                    if (plu.Receipt?.Count > 0)
                    {
                        var stockTransferItemPluReceipt = result.Receipt = new List<StockTransferItemPlu>();

                        var pluReceipt = plu.Receipt;

                        foreach (var pluReceiptItem in pluReceipt)
                        {
                            // Components go through the PluReceiptItem overload. A component whose
                            // PLU is not found is skipped silently, so the nested list can be
                            // shorter than the stored receipt.
                            var stockTransferItemPlu = await GetStockTransferItemPluOrDefault(pluReceiptItem, vats, cancellationToken);

                            if (stockTransferItemPlu != null)
                            {
                                stockTransferItemPluReceipt.Add(stockTransferItemPlu);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds an entry purely from the stored PLU that the receipt component points to. Retail
        /// price is the PLU's list price with no discount applied. The method recurses into that
        /// PLU's own receipt, so nesting depth follows the stored data.
        /// </summary>
        private async Task<StockTransferItemPlu> GetStockTransferItemPluOrDefault(PluReceiptItem parentReceiptItem, Vat[] vats, CancellationToken cancellationToken)
        {
            if (vats is null)
            {
                throw new ArgumentNullException(nameof(vats));
            }

            StockTransferItemPlu result = null;

            var id = parentReceiptItem.PluId;
            var plu = await plus.Get(id, cancellationToken);

            if (plu != null)
            {
                var unitPurchasePrice = plu.AveragePurchasePrice ?? plu.LastPurchasePrice;
                // Uses the receipt item's amount as stored, expressed in the component PLU's own
                // unit. It is not scaled by the parent line's quantity.
                var quantity = new Math.Quantity(parentReceiptItem.Quantity.Amount, plu.Unit);
                var vatCategory = plu.VatCategory;
                // Example: if vats holds category A at rate 21, a component in category A gets 21.
                // A category with no match gets 0. With duplicate categories, the first match
                // wins.
                var vatRate = vats.FirstOrDefault(i => i.Category == vatCategory)?.Rate ?? 0m;
                var vat = new VatInfo(vatCategory, vatRate);
                var unitRetailPrice = plu.RetailPrice;

                result = new StockTransferItemPlu
                {
                    Code = plu.Code,
                    DiscountRate = DiscountRate.Zero,
                    IsDiscountAllowed = plu.IsDiscountAllowed,
                    Name = plu.Name,
                    Note = null,
                    UnitPurchasePrice = unitPurchasePrice,
                    Quantity = quantity,
                    Receipt = null,
                    UnitRetailPrice = unitRetailPrice,
                    StockName = plu.StockName,
                    Type = plu.Type,
                    Vat = vat
                };

                if (plu.Receipt?.Count > 0)
                {
                    var stockTransferItemPluReceipt = result.Receipt = new List<StockTransferItemPlu>();

                    var pluReceipt = plu.Receipt;

                    foreach (var pluReceiptItem in pluReceipt)
                    {
                        var stockTransferItemPlu = await GetStockTransferItemPluOrDefault(pluReceiptItem, vats, cancellationToken);

                        if (stockTransferItemPlu != null)
                        {
                            stockTransferItemPluReceipt.Add(stockTransferItemPlu);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The stock taking must be closed. Its closing user and ClosedAt.Value supply every user
        /// and timestamp field, and .Value throws if ClosedAt is null. No awaiting is needed, so
        /// the result is wrapped with Task.FromResult.
        /// </summary>
        public Task<StockTransfer> CreateStockTransfer(StockTaking stockTaking, CancellationToken cancellationToken)
        {
            if (stockTaking is null)
            {
                throw new ArgumentNullException(nameof(stockTaking));
            }

            if (!stockTaking.IsClosed)
            {
                throw new ArgumentException("Stock taking marked as closed is expected.", nameof(stockTaking));
            }

            var userInfo = stockTaking.ClosedBy;
            var closedAt = stockTaking.ClosedAt.Value;

            var items = CreateStockTransferItems(stockTaking.Items);

            var result = new StockTransfer
            {
                Type = StockTransferType.Correction,
                CurrencyLabel = stockTaking.CurrencyLabel,
                CreatedAt = closedAt,
                CreatedBy = userInfo,
                ClosedAt = closedAt,
                ClosedBy = userInfo,
                DocumentDate = closedAt,
                Items = items,
                Meta = new Dictionary<string, string> { { "stockTakingId", stockTaking.Id } }
            };

            return Task.FromResult(result);
        }

        /// <summary>
        /// Lines whose counted quantity matches produce no item, so a stock taking with no
        /// differences yields an empty item list.
        /// </summary>
        private StockTransferItems CreateStockTransferItems(StockTakingItems stockTakingItems)
        {
            if (stockTakingItems is null)
            {
                throw new ArgumentNullException(nameof(stockTakingItems));
            }

            var result = new StockTransferItems();

            var stockTransferItems = stockTakingItems
                .Where(i => i.HasInequalQuantity)
                .Select(CreateStockTransferItem);

            result.AddRange(stockTransferItems);

            return result;
        }

        /// <summary>
        /// Example: a delta of 3 or of -3 both give a quantity of 3. The direction comes from
        /// HasSurplusQuantity, not from the sign of the quantity.
        /// </summary>
        private StockTransferItem CreateStockTransferItem(StockTakingItem stockTakingItem)
        {
            if (!stockTakingItem.ActualQuantity.HasValue)
            {
                throw new ArgumentException("Stock transfer item cannot be produced from stock taking item that does not have provided actual quantity", nameof(stockTakingItem));
            }

            if (!stockTakingItem.HasInequalQuantity)
            {
                throw new ArgumentException("Stock transfer item cannot be produced from stock taking item that does not have inequal quantity", nameof(stockTakingItem));
            }

            var quantity = Math.QuantityExtensions.Abs(stockTakingItem.QuantityDelta.Value);
            var plu = stockTakingItem.Plu;
            // Currency comes from the PLU's retail price and is used only to build the zero prices
            // below.
            var currencyLabel = plu.UnitRetailPrice.CurrencyLabel;

            var surplus = stockTakingItem.HasSurplusQuantity;

            // A surplus is valued at purchase price on the retail side with zero purchase cost. A
            // shortage carries the purchase price with zero retail, so each line carries value on
            // one side only.
            var unitPurchasePrice = surplus ? UnitPrice.CreateZero(currencyLabel) : plu.UnitPurchasePrice;
            var unitRetailPrice = surplus ? plu.UnitPurchasePrice : UnitPrice.CreateZero(currencyLabel);

            var correctionPlu = new StockTransferItemPlu
            {
                Code = plu.Code,
                Name = plu.Name,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice,
                StockName = plu.StockName,
                Vat = plu.Vat,
                Type = PluType.StockItem,
                DiscountRate = default,
                IsDiscountAllowed = false,
                Note = null,
                Quantity = quantity,
                Receipt = null
            };

            // Exactly one side is set, and both sides share the same PLU instance.
            var destinationPlu = surplus ? correctionPlu : null;
            var sourcePlu = surplus ? null : correctionPlu;

            return new StockTransferItem
            {
                DestinationPlu = destinationPlu,
                SourcePlu = sourcePlu
            };
        }
    }
}
