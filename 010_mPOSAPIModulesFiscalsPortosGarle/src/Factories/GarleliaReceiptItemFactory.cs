/*
 * Works out the net price with the ticket's discount rate, then lets the item's income type choose
 * the receipt item type and the sign of the unit price. Quantity is always sent as a positive
 * number, so the sign lives in the price and the type. Only the Positive branch with a
 * non-negative gross price and discount rate can add the second discount line. Settings matter
 * here only for whether the item comment is printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;
using WellaLio.Core.Data;
using CyroRex.Math;
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models;
using GarleliaFiscalDeviceSettings = mPOS.API.Modules.Fiscals.PortosGarlelia.Models.GarleliaFiscalDeviceSettings;
using Quantity = WellaLio.Core.Data.Quantity;
using VatRate = WellaLio.Core.Data.VatRate;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Factories
{
    /// <summary>
    /// Turns one ticket item into garleLia receipt lines: the item line, optionally followed by one
    /// discount line carrying the same VAT rate.
    /// </summary>
    internal sealed class GarleliaReceiptItemFactory
    {
        /// <summary>
        /// Read only for PrintItemComment.
        /// </summary>
        private readonly GarleliaFiscalDeviceSettings settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleliaReceiptItemFactory"/> class.
        /// </summary>
        public GarleliaReceiptItemFactory(GarleliaFiscalDeviceSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public IReadOnlyList<ReceiptItem> CreateReceiptItems(TicketItem item, Ticket ticket, bool skipZeroAmountItems)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            var items = new List<ReceiptItem>();

            var ticketDiscountRate = ticket.DiscountRate;
            // Net total after the ticket-wide discount rate; it drives both the zero-amount skip
            // and the discount line amount of the Positive branch.
            var totalPriceNetto = item.GetTotalPriceNetto(ticketDiscountRate);

            // A net total of exactly zero returns an empty list when skipping is requested, so the
            // caller gets no lines at all for this item.
            if (skipZeroAmountItems
                && totalPriceNetto.Amount == decimal.Zero)
            {
                return items;
            }

            var plu = item.Plu;

            // Description is used unless it is null or empty, then Name. Characters rejected by
            // ReceiptItemName.IsValid are dropped first, and only then is the result cut to 255
            // characters.
            var fiscalName = new ReceiptItemName(new string((string.IsNullOrEmpty(plu.Description) ? plu.Name : plu.Description)
                .Where(ReceiptItemName.IsValid)
                .Take(255)
                .ToArray()));

            // The comment becomes the item description only when the setting is on and the comment
            // has non-whitespace text; invalid characters are removed, and otherwise the
            // description is null.
            var fiscalComment = settings.PrintItemComment
                && !string.IsNullOrWhiteSpace(item.Comment)
                    ? (ReceiptText)new string(item.Comment.Where(ReceiptText.IsValid).ToArray())
                    : null;

            var fiscalUnitPriceAmount = item.UnitPriceBrutto.Amount;

            // The sign is removed, so a quantity of -2 pcs is sent as 2 pcs.
            var fiscalQuantity = new Quantity(System.Math.Abs(item.Quantity.Amount), item.Quantity.Unit);

            var fiscalVatRate = new VatRate(item.Plu.VatInfo.Rate);

            ReceiptItemType fiscalReceiptItemType;
            UnitPriceAmount fiscalUnitPrice;
            Money? ticketItemDiscountAmount = default(Money?);

            switch (item.IncomeType)
            {
                case TicketItemIncomeType.Positive:
                    fiscalReceiptItemType = ReceiptItemType.Positive;

                    // Normal sale: the gross unit price goes to the printer and the discount is
                    // split out; a gross total of 10.00 with a net total of 9.00 gives a discount
                    // amount of 1.00.
                    if (fiscalUnitPriceAmount >= decimal.Zero
                        && item.DiscountRate >= decimal.Zero)
                    {
                        fiscalUnitPrice = fiscalUnitPriceAmount;
                        ticketItemDiscountAmount = item.TotalPriceBrutto - totalPriceNetto;
                    }
                    else
                    {
                        // A negative gross price or a negative item discount rate sends the net
                        // unit price directly, with no separate discount line, because
                        // ticketItemDiscountAmount stays null.
                        var unitPriceNettoAmount = item.GetUnitPriceNetto(ticketDiscountRate).Amount;
                        if (unitPriceNettoAmount < decimal.Zero)
                        {
                            // A negative sale line is sent as a discount item (e-Kasa type Z).
                            fiscalReceiptItemType = ReceiptItemType.Discount;
                        }

                        fiscalUnitPrice = unitPriceNettoAmount;
                    }

                    break;

                case TicketItemIncomeType.Repayment:
                    fiscalReceiptItemType = ReceiptItemType.Returned;
                    // Returns are sent at the net unit price and never get a discount line.
                    fiscalUnitPrice = item.GetUnitPriceNetto(ticketDiscountRate).Amount;
                    break;

                case TicketItemIncomeType.Negative:
                    fiscalReceiptItemType = ReceiptItemType.Voucher;
                    // The net unit price has its sign flipped, so 5.00 is sent as -5.00 and -5.00
                    // as 5.00.
                    fiscalUnitPrice = item.GetUnitPriceNetto(ticketDiscountRate).Amount * decimal.MinusOne;
                    break;

                default:
                    throw new NotImplementedException("Unknown ticket item income type.");
            }

            // Create receipt item.
            var receiptItem = new ReceiptItem(
                type: fiscalReceiptItemType,
                name: fiscalName,
                unitPrice: fiscalUnitPrice,
                quantity: fiscalQuantity,
                vatRate: fiscalVatRate,
                specialRegulation: default(TaxFreeReason?),
                referenceReceiptId: default(ReferenceReceiptId),
                seller: default(Seller),
                voucherNumber: default(VoucherNumber),
                description: fiscalComment);

            items.Add(receiptItem);

            // A discount line is added only when the Positive branch computed a discount and that
            // discount is not zero.
            if (ticketItemDiscountAmount.HasValue)
            {
                var ticketItemDiscountAmountValue = ticketItemDiscountAmount.Value;

                if (ticketItemDiscountAmountValue.Amount != decimal.Zero)
                {
                    // The combined rate is used only in the line's label, shown with at most two
                    // decimals, e.g. 12.5 prints as 12.5%.
                    var discountItemRate = DiscountRateHelper.GetCombinedDiscountRate(item.DiscountRate, ticketDiscountRate);

                    // The discount line has quantity 1, a negated unit price (1.00 becomes -1.00)
                    // and the item's own VAT rate, so the discount falls in the same VAT category
                    // as the item.
                    var fiscalDiscountItem = new ReceiptItem(
                        type: ReceiptItemType.Discount,
                        name: new ReceiptItemName($" - zľava na položku {discountItemRate:0.##}%"),
                        unitPrice: ticketItemDiscountAmountValue.Amount * decimal.MinusOne,
                        quantity: 1m,
                        vatRate: fiscalVatRate,
                        specialRegulation: default(TaxFreeReason?),
                        referenceReceiptId: default(ReferenceReceiptId),
                        seller: default(Seller),
                        voucherNumber: default(VoucherNumber));

                    items.Add(fiscalDiscountItem);
                }
            }

            return items;
        }
    }
}
