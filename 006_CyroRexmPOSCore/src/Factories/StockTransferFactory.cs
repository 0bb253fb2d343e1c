/*
 * Builds stock transfer documents from two sources. A finished sales ticket becomes a Sale
 * transfer whose items have only source PLUs, and a closed stock taking becomes a Correction
 * transfer with one item per counted PLU whose quantity differs. For tickets, each non-zero line
 * is looked up in the PLU repository and priced with the stored purchase price. Its component
 * receipt is expanded recursively through the second overload, which calls itself for nested
 * receipts. Stock-taking corrections need no repository access, so they are built synchronously
 * and wrapped in a completed task.
 */
namespace CyroRex.mPOS.Core.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Extensions;
    using Interfaces;
    using Interfaces.Repositories;
    using CyroRex.Math;
    using CyroRex.mPOS.Core.Models;

    public class StockTransferFactory : IStockTransferFactory
    {
        /// <summary>
        /// Read-only source of stored PLUs, queried once per non-anonymous ticket item and once per
        /// receipt component at every nesting level.
        /// </summary>
        private readonly IPluRepository plus;

        public StockTransferFactory(IPluRepository plus)
        {
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        }

        /// <summary>
        /// Validation runs before anything is built, so a null or empty ticket never yields a
        /// partial document. Items are awaited one by one in ticket order, so the transfer keeps
        /// the ticket's line order. Lines that map to null (an anonymous PLU, or a PLU missing from
        /// the repository) are dropped silently, so the result can have fewer items than the
        /// ticket, even none.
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
                throw new ArgumentException("Non-empty ticket expected", nameof(ticket));
            }
            if (vats is null)
            {
                throw new ArgumentNullException(nameof(vats));
            }

            // One timestamp is read once and reused for creation, closing and document date, so
            // the Sale document is created already closed and all three values are identical.
            var documentDate = DateTime.Now;
            // The ticket id in Meta is the only link from the transfer back to the ticket it came
            // from.
            var stockTransfer = new StockTransfer
            {
                Type = StockTransferType.Sale,
                CreatedAt = documentDate,
                CreatedBy = userInfo,
                ClosedAt = documentDate,
                ClosedBy = userInfo,
                CurrencyLabel = ticket.CurrencyLabel,
                DocumentDate = documentDate,
                Meta = new Dictionary<string, string>
                {
                    { "ticketId", ticket.Id },
                },
            };

            var stockTransferItems = stockTransfer.Items;
            // Lines with zero quantity are removed before any repository call, so they cost no
            // lookup and produce no item.
            var ticketNotEmptyItems = ticket.Items.Where(i => !i.HasZeroQuantity()).ToArray();
            var ticketDiscountRate = ticket.DiscountRate;

            foreach (var ticketItem in ticketNotEmptyItems)
            {
                var stockTransferItemPlu = await GetStockTransferItemPluOrDefault(ticketItem, ticketDiscountRate, vats, cancellationToken);
                if (stockTransferItemPlu != null)
                {
                    // A sale only takes stock out, so the PLU goes on the source side and the
                    // destination stays null.
                    var stockTransferItem = new StockTransferItem
                    {
                        SourcePlu = stockTransferItemPlu,
                        DestinationPlu = null,
                    };
                    stockTransferItems.Add(stockTransferItem);
                }
            }

            return stockTransfer;
        }

        /// <summary>
        /// Returns null for an anonymous PLU or one the repository does not know. Code, name, VAT
        /// and stock name come from the PLU snapshot on the ticket item, while type and purchase
        /// price come from the stored PLU.
        /// </summary>
        private async Task<StockTransferItemPlu> GetStockTransferItemPluOrDefault(TicketItem ticketItem, decimal ticketDiscountRate, Vat[] vats, CancellationToken cancellationToken)
        {
            StockTransferItemPlu stockTransferItemPlu = null;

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
                var pluId = PluId.Create(ticketItemPlu);
                var plu = await plus.Get(pluId, cancellationToken);

                if (plu != null)
                {
                    // The average purchase price wins; the last purchase price is used only when
                    // the average is null.
                    var unitPurchasePrice = plu.AveragePurchasePrice ?? plu.LastPurchasePrice;
                    var pluType = plu.Type;

                    // The ticket-level discount rate is fed into the unit retail price
                    // computation, and the item's own DiscountRate is set to 0.
                    stockTransferItemPlu = new StockTransferItemPlu
                    {
                        Code = ticketItemPlu.Code,
                        DiscountRate = 0.0m,
                        IsDiscountAllowed = ticketItemPlu.IsDiscountAllowed,
                        Name = ticketItemPlu.Name,
                        Note = null,
                        UnitPurchasePrice = unitPurchasePrice,
                        Quantity = ticketItem.Quantity,
                        UnitRetailPrice = ticketItem.GetUnitPriceNetto(ticketDiscountRate),
                        StockName = ticketItemPlu.StockName,
                        Type = pluType,
                        Vat = ticketItemPlu.VatInfo,
                        Receipt = null,
                    };

                    // Receipt is set to a new list before components are resolved. If every
                    // component is missing from the repository, the PLU therefore ends with an
                    // empty list rather than null.
                    if (plu.Receipt?.Count > 0)
                    {
                        var stockTransferItemPluReceipt = stockTransferItemPlu.Receipt = new List<StockTransferItemPlu>();
                        var pluReceipt = plu.Receipt;

                        foreach (var pluReceiptItem in pluReceipt)
                        {
                            var receiptStockTransferItemPlu = await GetStockTransferItemPluOrDefault(pluReceiptItem, vats, cancellationToken);
                            if (receiptStockTransferItemPlu != null)
                            {
                                stockTransferItemPluReceipt.Add(receiptStockTransferItemPlu);
                            }
                        }
                    }
                }
            }

            return stockTransferItemPlu;
        }

        /// <summary>
        /// Builds a component PLU from a receipt entry using only stored data, since a component
        /// has no ticket line of its own. It calls itself for each nested receipt, so the tree
        /// depth follows the receipt nesting. Components not found come back as null and are left
        /// out.
        /// </summary>
        private async Task<StockTransferItemPlu> GetStockTransferItemPluOrDefault(PluReceiptItem parentReceiptItem, Vat[] vats, CancellationToken cancellationToken)
        {
            if (vats is null)
            {
                throw new ArgumentNullException(nameof(vats));
            }

            StockTransferItemPlu receiptItemPlu = null;
            var pluId = parentReceiptItem.PluId;
            var plu = await plus.Get(pluId, cancellationToken);

            if (plu != null)
            {
                var unitPurchasePrice = plu.AveragePurchasePrice ?? plu.LastPurchasePrice;
                var unit = plu.Unit;
                // The amount comes from the receipt entry but the unit comes from the stored PLU.
                // For example, an entry amount of 2 with a stored unit of kg yields 2 kg.
                var quantity = new Quantity(parentReceiptItem.Quantity.Amount, unit);

                var vatCategory = plu.VatCategory;
                // The rate is matched by VAT category in the supplied array. With no match the
                // rate is 0, while the category is still kept.
                var vatRate = vats.FirstOrDefault(i => i.Category == vatCategory)?.Rate ?? 0;
                var vatInfo = new VatInfo(vatCategory, vatRate);

                receiptItemPlu = new StockTransferItemPlu
                {
                    Code = plu.Code,
                    DiscountRate = 0.0m,
                    IsDiscountAllowed = plu.IsDiscountAllowed,
                    Name = plu.Name,
                    Note = null,
                    UnitPurchasePrice = unitPurchasePrice,
                    Quantity = quantity,
                    Receipt = null,
                    UnitRetailPrice = plu.RetailPrice,
                    StockName = plu.StockName,
                    Type = plu.Type,
                    Vat = vatInfo
                };

                if (plu.Receipt?.Count > 0)
                {
                    var receiptReceiptItemPlu = receiptItemPlu.Receipt = new List<StockTransferItemPlu>();
                    var receipt = plu.Receipt;

                    foreach (var receiptItem in receipt)
                    {
                        var receiptStockTransferItemPlu = await GetStockTransferItemPluOrDefault(receiptItem, vats, cancellationToken);
                        if (receiptStockTransferItemPlu != null)
                        {
                            receiptReceiptItemPlu.Add(receiptStockTransferItemPlu);
                        }
                    }
                }
            }

            return receiptItemPlu;
        }

        /// <summary>
        /// Requires a closed stock taking because the closing user and time supply all of the
        /// transfer's authorship and dates; ClosedAt.Value would throw if it were null. Nothing is
        /// awaited, so a completed task is returned.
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

            var closedInfo = stockTaking.ClosedBy;
            var closedAt = stockTaking.ClosedAt.Value;
            var stockTransferItems = CreateStockTransferItems(stockTaking.Items);
            var stockTransfer = new StockTransfer
            {
                Type = StockTransferType.Correction,
                CurrencyLabel = stockTaking.CurrencyLabel,
                CreatedAt = closedAt,
                CreatedBy = closedInfo,
                ClosedAt = closedAt,
                ClosedBy = closedInfo,
                DocumentDate = closedAt,
                Items = stockTransferItems,
                Meta = new Dictionary<string, string>
                {
                    { "stockTakingId", stockTaking.Id },
                },
            };

            return Task.FromResult(stockTransfer);
        }

        /// <summary>
        /// Only counted items whose actual quantity differs from the expected one become transfer
        /// items; matching items add nothing.
        /// </summary>
        private StockTransferItems CreateStockTransferItems(StockTakingItems stockTakingItems)
        {
            if (stockTakingItems is null)
            {
                throw new ArgumentNullException(nameof(stockTakingItems));
            }

            var items = new StockTransferItems();
            var stockTransferItems = stockTakingItems
                .Where(i => i.HasInequalQuantity)
                .Select(CreateStockTransferItem);

            items.AddRange(stockTransferItems);

            return items;
        }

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

            // The absolute delta is used, and the direction is expressed by which side of the item
            // the PLU is placed on. A difference of 3 units either way gives a quantity of 3.
            var quantity = stockTakingItem.QuantityDelta.Value.Abs();
            var plu = stockTakingItem.Plu;
            // Currency is taken from the stored retail price and used for the Money values created
            // below.
            var currencyLabel = plu.UnitRetailPrice.CurrencyLabel;

            var hasSurplusQuantity = stockTakingItem.HasSurplusQuantity;
            // For a surplus, the purchase price becomes the retail price and the purchase price
            // becomes a Money created from the currency label alone. For a shortage, the purchase
            // price is kept and the retail price is that currency-only Money.
            var unitRetailPrice = hasSurplusQuantity ? plu.UnitPurchasePrice : Money.Create(currencyLabel);
            var unitPurchasePrice = hasSurplusQuantity ? (Money?)Money.Create(currencyLabel) : plu.UnitPurchasePrice;
            var locationPlu = new StockTransferItemPlu
            {
                Code = plu.Code,
                Name = plu.Name,
                UnitPurchasePrice = unitPurchasePrice,
                UnitRetailPrice = unitRetailPrice,
                StockName = plu.StockName,
                Vat = plu.Vat,
                Type = PluType.StockItem,
                DiscountRate = 0.0m,
                IsDiscountAllowed = false,
                Note = null,
                Quantity = quantity,
                Receipt = null
            };

            // Surplus stock is added on the destination side and a shortage is removed from the
            // source side, so exactly one of the two PLUs is set on each item.
            var destinationPlu = hasSurplusQuantity ? locationPlu : null;
            var sourcePlu = !hasSurplusQuantity ? locationPlu : null;
            return new StockTransferItem
            {
                SourcePlu = sourcePlu,
                DestinationPlu = destinationPlu
            };
        }
    }
}
