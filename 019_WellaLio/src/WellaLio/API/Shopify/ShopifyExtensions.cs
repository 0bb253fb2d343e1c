/*
 * Turns Shopify orders and refunds into receipt items and receipt metadata for the register.
 * TryGetCurrentFulfillment and TryGetCurrentProcessableRefund match the order's UpdatedAt against
 * fulfillments and refunds at the configured location, and GetRefundsToProcess combines them. The
 * Add* builder methods fill a RegisterReceiptRequestBuilder with sold, discount and returned
 * items, always skipping gift-card lines. Other helpers build the external receipt id and read the
 * payment gateway names for cash checks and display text.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using WellaLio.API.Application.Contracts.Receiving.Services;
using ShopifySharp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace WellaLio.API.Shopify
{
    internal static class ShopifyExtensions
    {
        /// <summary>
        /// Adds one Returned item per refunded line, with negated unit price and amount, each
        /// linked to referenceReceiptId.
        /// </summary>
        public static RegisterReceiptRequestBuilder AddReturnedItemsForRefund(
            this RegisterReceiptRequestBuilder self,
            Refund refund,
            ReferenceReceiptId? referenceReceiptId)
        {
            Guard.IsNotNull(refund, nameof(refund));

            foreach (RefundLineItem? refundLineItem in refund.RefundLineItems)
            {
                LineItem item = refundLineItem.LineItem;

                if (item.IsGiftCard())
                    continue;

                decimal unitPrice = item.Price ?? 0m;    // 0xPrice + xDiscount == xlineItemPrice
                // A missing quantity counts as 1, and the amount is the refund subtotal when
                // present, otherwise unit price times quantity. With a subtotal, the unit price is
                // recomputed from it so discounts show up; at two decimals, a subtotal of 10.00
                // for 3 pieces gives 3.33.
                decimal quantity = refundLineItem.Quantity is null ? decimal.One : refundLineItem.Quantity.Value;
                decimal amount = refundLineItem.Subtotal ?? unitPrice * quantity;
                if (refundLineItem.Subtotal is not null && quantity != decimal.Zero)
                    unitPrice = Math.Round(amount / quantity, UnitPriceAmount.Scale);

                string? description = string.IsNullOrEmpty(item.SKU) ? null : $"SKU: {item.SKU}";

                VatRate? vatRate;
                // Only an explicit Taxable false means no VAT; null or true goes on to the tax
                // lines.
                if (item.Taxable is false)
                {
                    vatRate = VatRate.None;
                }
                else
                {
                    // Prefers the "SK VAT" line, otherwise the first one. Rate is a fraction, so
                    // 0.2 becomes 20 before the cast; with no tax lines the result is null and the
                    // item falls back to VatRate.None.
                    TaxLine? orderTaxLine = item.TaxLines.FirstOrDefault(i => i.Title == "SK VAT") ?? item.TaxLines.FirstOrDefault();
                    decimal? percent = orderTaxLine?.Rate;
                    vatRate = (VatRate?)(percent * 100);
                }

                var itemData = new ReceiptItemData
                {
                    Name = item.Name,        // Required.
                    Description = description,
                    UnitPrice = -unitPrice,       // Required. Unit price.
                    Quantity = quantity,                                //  If not set, default value will be 1.
                    Price = -amount,              // Required. Total price for sold quantity.

                    ReferenceReceiptId = referenceReceiptId,
                    Seller = null,
                    SpecialRegulation = null,
                    Type = ReceiptItemType.Returned,
                    VatRate = vatRate ?? VatRate.None,
                    VoucherNumber = null,
                };

                // The builder is changed in place and returned at the end, so the AddItem result
                // is not needed.
                _ = self.AddItem(itemData);
            }

            return self;
        }

        /// <summary>
        /// Adds nothing when no current fulfillment is found; otherwise each non-gift-card line of
        /// that fulfillment is added as sold.
        /// </summary>
        public static RegisterReceiptRequestBuilder AddPositiveItemsFromCurrentFulfillment(
            this RegisterReceiptRequestBuilder self,
            Order order,
            ShopifyOptions options)
        {
            if (order.TryGetCurrentFulfillment(options, out Fulfillment? fulfillment) is false)
                return self;

            foreach (LineItem item in fulfillment.LineItems)
            {
                if (item.IsGiftCard())
                    continue;

                self.AddPositiveLineItem(item);
            }

            return self;
        }

        /// <summary>
        /// Uses every order line rather than a fulfillment. It skips lines edited down to a current
        /// quantity of 0, while a null current quantity still adds the line.
        /// </summary>
        public static RegisterReceiptRequestBuilder AddPositiveItemsFromOrder(
            this RegisterReceiptRequestBuilder self,
            OrderEx order)
        {
            Guard.IsNotNull(order, nameof(order));

            foreach (LineItemEx item in order.LineItems)
            {
                // A null GiftCard counts as not a gift card.
                if (item.CurrentQuantity == 0 || item.IsGiftCard())
                    continue;

                self.AddPositiveLineItem(item);
            }

            return self;
        }

        // line_item.product_id works only for product/variant products, not services (gift card is service)
        public static bool IsGiftCard(this LineItem item) => item.GiftCard ?? false;

        /// <summary>
        /// Collects the masked codes of gift cards sold on one order line from each fulfillment's
        /// receipt JSON "gift_cards" array. Entries are matched on line_item_id, blank codes are
        /// dropped and bullets become asterisks, so "••••1234" is returned as "****1234". A null
        /// line id or null Fulfillments gives an empty list.
        /// </summary>
        public static IReadOnlyList<string> GetGiftCardMaskedCodes(this Order order, long? lineItemId)
        {
            Guard.IsNotNull(order, nameof(order));

            if (lineItemId is null)
                return Array.Empty<string>();

            return (order.Fulfillments ?? Enumerable.Empty<Fulfillment>())
                .Select(f => f.Receipt as JObject)
                .Select(receipt => receipt?["gift_cards"] as JArray)
                .Where(giftCards => giftCards is not null)
                .SelectMany(giftCards => giftCards!.OfType<JObject>())
                .Where(giftCard => giftCard.Value<long?>("line_item_id") == lineItemId)
                .Select(giftCard => giftCard.Value<string?>("masked_code"))
                .Where(maskedCode => !string.IsNullOrWhiteSpace(maskedCode))
                .Select(maskedCode => maskedCode!.Replace('•', '*'))
                .ToArray();
        }

        /// <summary>
        /// Adds one Positive item priced at unit price times quantity, then one Discount item for
        /// each discount allocation. The discount item has quantity 1 and the negated amount, with
        /// the same VAT rate as the line. Example: price 10, quantity 2 and an allocation of "3.00"
        /// give items of 20 and -3.
        /// </summary>
        private static void AddPositiveLineItem(
            this RegisterReceiptRequestBuilder self,
            LineItem item)
        {
            decimal unitPrice = item.Price ?? 0m;    // 0xPrice + xDiscount == xlineItemPrice
            // An order line sells its current quantity, what is left after edits and removals.
            decimal quantity = (item as LineItemEx)?.CurrentQuantity ?? item.Quantity ?? decimal.One;

            string? description = string.IsNullOrEmpty(item.SKU) ? null : $"SKU: {item.SKU}";

            VatRate? vatRate;
            // Same VAT choice as for returned items: explicit Taxable false means none, otherwise
            // the "SK VAT" line or the first line, with the rate times 100.
            if (item.Taxable is false)
            {
                vatRate = VatRate.None;
            }
            else
            {
                TaxLine? orderTaxLine = item.TaxLines.FirstOrDefault(i => i.Title == "SK VAT") ?? item.TaxLines.FirstOrDefault();
                decimal? percent = orderTaxLine?.Rate;
                vatRate = (VatRate?)(percent * 100);
            }

            var itemData = new ReceiptItemData
            {
                Name = item.Name,        // Required.
                Description = description,
                UnitPrice = unitPrice,       // Required. Unit price.
                Quantity = quantity,                                //  If not set, default value will be 1.
                Price = unitPrice * quantity,              // Required. Total price for sold quantity.
                ReferenceReceiptId = null,
                Seller = null,
                SpecialRegulation = null,
                Type = ReceiptItemType.Positive,
                VatRate = vatRate ?? VatRate.None,
                VoucherNumber = null,
            };

            _ = self.AddItem(itemData);

            // create discount positive receiptItem for each discount applied to item
            var discountAllocations = item.DiscountAllocations ?? Enumerable.Empty<DiscountAllocation>();
            foreach (DiscountAllocation discountAllocation in discountAllocations)
            {
                // Allocation amounts are strings parsed with the invariant culture, so "3.50"
                // reads the same under any thread culture. Values that fail to parse, or are zero
                // or below, add nothing.
                if (decimal.TryParse(discountAllocation.Amount, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal allocationAmount)
                        && allocationAmount > 0)
                {
                    var discountItemData = new ReceiptItemData
                    {
                        Name = "Zľava",                    // Required.
                        Description = null,
                        UnitPrice = -allocationAmount,          // Required. Unit price.
                        Quantity = decimal.One,                 //  If not set, default value will be 1.
                        Price = -allocationAmount,              // Required. Total price for sold quantity.
                        ReferenceReceiptId = null,
                        Seller = null,
                        SpecialRegulation = null,
                        Type = ReceiptItemType.Discount,
                        VatRate = vatRate ?? VatRate.None,
                        VoucherNumber = null,
                    };

                    _ = self.AddItem(discountItemData);
                }
            }
        }

        /// <summary>
        /// Gathers the refunds an order event must book. When a current fulfillment exists, it
        /// takes refunds without transactions processed after the previous fulfillment at the
        /// location, then appends the current processable refund. The two groups cannot overlap,
        /// because the current refund has exactly one transaction.
        /// </summary>
        public static IReadOnlyList<Refund> GetRefundsToProcess(this Order order, ShopifyOptions options)
        {
            List<Refund> refundsToProcess = new List<Refund>();

            if (order.TryGetCurrentFulfillment(options, out Fulfillment? current))
            {
                var fulfillments = order.GetFulfillments(options);

                var sortedFulfillments = fulfillments
                    .OrderBy(i => i.CreatedAt)
                    .ToImmutableList();

                // When the current fulfillment is first in the sorted list, or not in it at all,
                // index is 0 or -1 and no earlier refunds are collected.
                int index = sortedFulfillments.IndexOf(current);        // -1
                Fulfillment? previousFulfillment = index > 0 ? sortedFulfillments[index - 1] : null;
                if (previousFulfillment is not null)
                {
                    IEnumerable<Refund> refunds = order.Refunds
                        .Where(i => i.Transactions.Any() is false)
                        .Where(i => i.ProcessedAt is not null && previousFulfillment.CreatedAt is not null && i.ProcessedAt > previousFulfillment.CreatedAt);

                    refundsToProcess.AddRange(refunds);
                }
            }

            if (order.TryGetCurrentProcessableRefund(options, out Refund? currentRefund))
            {
                refundsToProcess.Add(currentRefund);
            }

            return refundsToProcess;
        }

        /// <summary>
        /// A refund processed up to 60 seconds before or after the order's UpdatedAt counts as
        /// current.
        /// </summary>
        private static readonly TimeSpan CurrentRefundDriftTolerance = TimeSpan.FromSeconds(60);

        /// <summary>
        /// A paid order uses the base id. A refunded or partially refunded order appends the Name
        /// of the return with the latest ClosedAt, so order 123 with latest return "R1" gives
        /// "shopify-123R1". Any other status, including null, throws.
        /// </summary>
        public static ID GetOriginalOrRefundExternalId(this OrderEx order)
        {
            switch (order.FinancialStatus?.ToLowerInvariant())
            {
            case "paid":
                return order.GetOriginalReceiptExternalId();

            case "refunded":
            case "partially_refunded":
                if (order.Returns?.Any() is not true)
                    throw new InvalidOperationException($"Non-empty returns collection expected for refunded or partially refunded order.");

                OrderReturn latestReturn = order.Returns!.OrderBy(i => i.ClosedAt).Last();
                return (ID)$"{order.GetOriginalReceiptExternalId()}{latestReturn.Name}";      // 1. order's id from first processed order (refund ID is electronical shop receipt identificator not original)

            default:
                throw new NotImplementedException($"Composing external ID for order with financial status '{order.FinancialStatus?.ToLowerInvariant()}' is not implemented.");
            }
        }

        /// <summary>
        /// Example: order Id 123 gives "shopify-123".
        /// </summary>
        public static ID GetOriginalReceiptExternalId(this Order order) => new($"{Constants.ExternalIdPrefix}{order.Id}");    // 1. order's id from first processed order (refund ID is electronical shop receipt identificator not original)

        /// <summary>
        /// Reads the order id from the refund's first transaction; it throws when there are no
        /// transactions or that id is null.
        /// </summary>
        public static long GetReferenceOrderId(this Refund refund)
        {
            if (refund is null)
                throw new ArgumentNullException(nameof(refund));

            Transaction transaction = refund.Transactions.FirstOrDefault()
                                            ?? throw new InvalidOperationException($"At least one transaction expected.");
            return transaction.OrderId
                        ?? throw new InvalidOperationException($"Non-empty order id expected.");
        }

        /// <summary>
        /// A paid order checks its own last gateway name. A refunded order checks the current
        /// refund's first transaction, falling back to the order when no current refund qualifies.
        /// Other statuses throw.
        /// </summary>
        public static bool HasCashPaymentMethod(this Order order, ShopifyOptions options)
        {
            switch (order.FinancialStatus?.ToLowerInvariant())
            {
            case "paid":
                return order.HasCashPaymentMethod();

            case "refunded":
            case "partially_refunded":
                return order.TryGetCurrentProcessableRefund(options, out Refund? currentRefund)
                         ? currentRefund.HasCashPaymentMethod()
                         : order.HasCashPaymentMethod();

            default:
                throw new NotImplementedException($"Composing external ID for order with financial status '{order.FinancialStatus?.ToLowerInvariant()}' is not implemented.");
            }
        }

        private static bool HasCashPaymentMethod(this Order order)
            => order.HasPaymentMethod(Constants.CashPaymentGatewayName);

        /// <summary>
        /// Compares against the last non-blank gateway name only, ignoring case.
        /// </summary>
        private static bool HasPaymentMethod(this Order order, string paymentName)
            => string.Equals(paymentName, order.GetActualPaymentGatewayName(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Example: ["gift_card", " cash "] gives "cash"; a null list or only blank names give
        /// null.
        /// </summary>
        public static string? GetActualPaymentGatewayName(this Order order)
            => order.PaymentGatewayNames?.LastOrDefault(n => !string.IsNullOrWhiteSpace(n))?.Trim();

        /// <summary>
        /// True when any gateway entry is a gift card, anywhere in the list.
        /// </summary>
        public static bool HasGiftCardPayment(this Order order)
            => order.PaymentGatewayNames?.Any(IsGiftCardPaymentGatewayName) ?? false;

        public static bool IsGiftCardPaymentGatewayName(string? paymentName)
            => string.Equals(paymentName?.Trim(), Constants.GiftCardPaymentGatewayName, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Example: gateways ["gift_card", "cash"] give "Darčeková karta + Hotovosť", while only
        /// "gift_card" gives "Darčeková karta". An unknown gateway appears under its raw name, and
        /// no gateway at all gives null.
        /// </summary>
        public static string? GetPaymentDisplayName(this Order order)
        {
            string? actualPaymentName = order.GetActualPaymentGatewayName();
            if (string.IsNullOrEmpty(actualPaymentName))
                return null;

            string actualPaymentDisplayName = GetPaymentGatewayDisplayName(actualPaymentName);
            if (order.HasGiftCardPayment() is false || IsGiftCardPaymentGatewayName(actualPaymentName))
                return actualPaymentDisplayName;

            return $"{GetPaymentGatewayDisplayName(Constants.GiftCardPaymentGatewayName)} + {actualPaymentDisplayName}";
        }

        /// <summary>
        /// Names missing from the table are returned unchanged.
        /// </summary>
        private static string GetPaymentGatewayDisplayName(string paymentName)
            => Constants.PaymentGatewayDisplayNames.TryGetValue(paymentName, out string? displayName) ? displayName : paymentName;

        private static bool HasCashPaymentMethod(this Refund refund)
            => refund.HasPaymentMethod(Constants.CashPaymentGatewayName);

        /// <summary>
        /// Uses an exact, case-sensitive match on the first transaction's gateway, unlike the order
        /// check, which ignores case.
        /// </summary>
        private static bool HasPaymentMethod(this Refund refund, string paymentName)
        {
            Transaction transaction = refund.Transactions.FirstOrDefault()
                                            ?? throw new InvalidOperationException($"At least one transaction expected.");
            return transaction.Gateway == paymentName;
        }

        // Shopify orders API documentation mentions two independent things from fulfillment usage prospective:
        //  - because of the service products we could not count on the fulfillment
        //  - because of service logic of the store we must check a logic to determine the current fulfillment
        //      - two or more fulfillments can be created almost at the same time
        public static bool TryGetCurrentFulfillment(
            this Order order,
            ShopifyOptions options,
            [MaybeNullWhen(false)] out Fulfillment fulfillment)
        {
            Guard.IsNotNull(order, nameof(order));

            long? locationId = options.GetLocationId();     // could throw an exception if the ID is not prepared well

            // we could count on the order level fields updated_at and current_total_price updated_at alongside financial_status in the require paid
            DateTimeOffset? currentUpdateDate = order.UpdatedAt;

            // The FinancialStatus and FulfillmentStatus checks ignore case.
            bool isPaid = string.Equals(order.FinancialStatus, "paid", StringComparison.OrdinalIgnoreCase);
            bool isPartiallyProcessed = string.Equals(order.FulfillmentStatus, "partial", StringComparison.OrdinalIgnoreCase);

            // sanity check
            if (isPaid && order.Fulfillments!.Count() == 1 && isPartiallyProcessed is false)
            {
                // A paid order with one fulfillment that is not partial returns that fulfillment
                // without checking location or timestamp.
                fulfillment = order.Fulfillments!.ElementAt(0);
                return true;
            }

            // order can have two fulfillments with the same status_id (triggers updated or trigger multiple times)
            Fulfillment[] currentFulfillments =
                order.GetFulfillments(options)
                     .Where(i => i.CreatedAt == currentUpdateDate)
                     .ToArray();

            // Only fulfillments at the configured location whose CreatedAt exactly equals the
            // order's UpdatedAt count. None gives false, one is returned, and more than one
            // throws.
            switch (currentFulfillments.Length)
            {
            case 0:
                fulfillment = null;
                return false;

            case 1:
                fulfillment = currentFulfillments[0];
                return true;
            }

            // Shopify gives us the same timestamps for both fulfillments

            throw new InvalidOperationException($"Fulfillment information could not be determined (multiple fulfillment with same process date were found).");
        }

        /// <summary>
        /// Keeps the fulfillments whose LocationId equals the configured one; a null location id
        /// matches only fulfillments with no location. The result is an array, so callers can
        /// enumerate it more than once.
        /// </summary>
        public static IEnumerable<Fulfillment> GetFulfillments(
            this Order order,
            ShopifyOptions options)
        {
            Guard.IsNotNull(order, nameof(order));

            long? locationId = options.GetLocationId();

            return order.Fulfillments
                        .Where(i => i.LocationId == locationId)
                        .ToArray();
        }

        /// <summary>
        /// Picks the latest refund with exactly one transaction that was processed within the drift
        /// tolerance of UpdatedAt. Example: with UpdatedAt at 10:00:00, refunds at 09:59:30 and
        /// 10:00:45 both qualify and the 10:00:45 one is chosen. Only that refund is checked
        /// further.
        /// </summary>
        public static bool TryGetCurrentProcessableRefund(
            this Order order,
            ShopifyOptions options,
            [MaybeNullWhen(false)] out Refund refund)
        {
            Guard.IsNotNull(order, nameof(order));
            Guard.IsNotNull(options, nameof(options));

            DateTimeOffset? currentUpdateDate = order.UpdatedAt;

            refund = order.Refunds
                .Where(i => i.Transactions.Count() == 1)
                .Where(i => i.ProcessedAt.HasValue && currentUpdateDate.HasValue && (i.ProcessedAt.Value - currentUpdateDate.Value).Duration() <= CurrentRefundDriftTolerance)
                .OrderByDescending(i => i.ProcessedAt)
                .FirstOrDefault();

            if (refund is null)
                return false;

            Transaction refundTransaction = refund.Transactions.ElementAt(0);

            // mandatory checks to detect whether create or cancel interprocessing should be done
            if (refundTransaction.Status?.ToLowerInvariant() is not "success")
                throw new InvalidOperationException($"Only order with success indication will be processed.");

            long? locationId = options.GetLocationId();
            // A refund from another location or from a source other than "pos" returns false, even
            // though an older candidate might have matched.
            if (refundTransaction.LocationId != locationId)
                return false;

            if ((refundTransaction.SourceName?.ToLowerInvariant()) is not "pos")
                return false;

            return true;
        }
    }
}
