/*
 * Turns Shopify webhook data into receipt requests and print jobs. Cash transfers become text
 * receipts, invoice payments become invoice receipt requests, and orders become fiscal receipts
 * that combine returned refund items, positive items, cash rounding and a payment line. A second
 * order path prints a non-fiscal confirmation for gift card sales. Both order paths first pass
 * IsOrderProcessable, which logs and rejects unsuitable orders. RoundingHelper supplies the cash
 * rounding.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ShopifySharp;
using CommunityToolkit.Diagnostics;
using WellaLio.Core.Printing.Models;
using WellaLio.API.Application.Contracts.Receiving.Services;

namespace WellaLio.API.Shopify;

internal class ShopifyReceiptFactory : IShopifyReceiptFactory
{
    /// <summary>
    /// Used to format amounts and quantities on the gift card confirmation.
    /// </summary>
    private static readonly System.Globalization.CultureInfo SlovakCulture = System.Globalization.CultureInfo.GetCultureInfo("sk-SK");
    private readonly ILogger _logger;

    public ShopifyReceiptFactory(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger<ShopifyReceiptFactory>();
    }

    public TextPrintContext Create(ShopifyCashTransferCreateContextDto cashTransfer, ShopifyOptions options)
    {
        options.GetCashRegisterCode();
        // A positive amount is a deposit; zero or negative is a withdrawal. The printed figure is
        // the absolute value, so -20 prints as a withdrawal of 20.
        var amount = new Amount(Math.Abs(cashTransfer.Amount));
        var direction = cashTransfer.Amount > 0 ? "VKLAD" : "VÝBER";

        var receiptText = new System.Text.StringBuilder()
            .AppendLine(TextToken.Create(format: TextFormats.DoubleWidth | TextFormats.DoubleHeight, content: $"{direction}: {amount} EUR").ToString());

        // The note follows a blank line and is added only when it is non-empty.
        if (!string.IsNullOrEmpty(cashTransfer.Note))
        {
            receiptText
                .AppendLine()
                .AppendLine(cashTransfer.Note);
        }

        return new TextPrintContext(receiptText.ToString(), NonfiscalReceiptContentFlags.None, options.CashRegisterCode);
    }

    public RegisterReceiptRequest Create(ShopifyInvoicePaymentCreateContextDto invoicePayment, ShopifyOptions options)
    {
        return new RegisterReceiptRequest(new InvoiceReceipt(options.GetCashRegisterCode(), invoicePayment.InvoiceNumber, invoicePayment.Amount));
    }

    /// <summary>
    /// Returns null when the order fails IsOrderProcessable or when no item ends up on the receipt.
    /// </summary>
    public async Task<RegisterReceiptContext?> TryCreateAsync(OrderEx order, ShopifyOptions options, IReferenceReceiptIdProvider referenceReceiptIdProvider, CancellationToken cancellationToken)
    {
        if (!IsOrderProcessable(order, options))
        {
            return null;
        }

        var registerReceiptRequestBuilder = new RegisterReceiptRequestBuilder(options.GetCashRegisterCode())
            .SetHeader($"Číslo objednávky: {order.Name}")
            .AppendHeaderLineIfNotEmpty(options.ReceiptHeader)
            .SetFooter(options.ReceiptFooter)
            .SetExternalId(order.GetOriginalOrRefundExternalId());

        // The original receipt is looked up only when there are refunds. One lookup serves every
        // refund, and a missing original makes the provider throw.
        var refundsToProcess = order.GetRefundsToProcess(options);
        if (refundsToProcess.Count > 0)
        {
            var originalReceiptId = await referenceReceiptIdProvider.GetReferenceReceiptIdAsync(order.GetOriginalReceiptExternalId(), cancellationToken)
                .ConfigureAwait(false);

            foreach (var refund in refundsToProcess)
            {
                registerReceiptRequestBuilder.AddReturnedItemsForRefund(refund, originalReceiptId);
            }
        }

        registerReceiptRequestBuilder.AddPositiveItemsFromCurrentFulfillment(order, options);

        // Fallback for a paid order with no refunds whose current fulfillment added nothing: all
        // order items are added instead.
        if (!registerReceiptRequestBuilder.Items.Any()
            && refundsToProcess.Count == 0
            && string.Equals(order.FinancialStatus, "paid", StringComparison.OrdinalIgnoreCase))
        {
            registerReceiptRequestBuilder.AddPositiveItemsFromOrder(order);
        }

        if (!registerReceiptRequestBuilder.Items.Any())
        {
            return null;
        }

        var paymentName = order.GetPaymentDisplayName();
        var containsPaymentInCash = order.HasCashPaymentMethod(options);
        // The receipt total is taken from the VAT summary of the built items, so it already
        // reflects returned items.
        var orderAmount = VatRatesTaxSummary.Create(registerReceiptRequestBuilder.Items).TotalAmount;

        // Rounding applies only to cash orders. For example, a total of 10.03 rounds to 10.05,
        // giving a rounding amount of +0.02.
        var roundingAmount = !containsPaymentInCash
            ? new RoundingAmount()
            : RoundingHelper.GetRoundingAmount(orderAmount, 0.05m);

        registerReceiptRequestBuilder.SetRoundingAmount(roundingAmount);

        // The payment line is added only when a display name exists, and it includes the rounding
        // (10.03 + 0.02 = 10.05).
        if (paymentName != null)
        {
            registerReceiptRequestBuilder.AddPayment(
                new ReceiptPayment(paymentName, orderAmount + roundingAmount)
            );
        }

        var registerReceiptRequest = registerReceiptRequestBuilder.Build();

        // An unset mode or Inherit leaves OpenDrawer null. OpenForCashPaymentsOnly opens the
        // drawer only for cash orders, and any other mode throws.
        bool? openDrawer = options.OpenDrawerMode switch
        {
            null or Microsoft.Extensions.DependencyInjection.OpenDrawerMode.Inherit => null,
            Microsoft.Extensions.DependencyInjection.OpenDrawerMode.OpenForCashPaymentsOnly => containsPaymentInCash,
            _ => throw new NotImplementedException($"Unknown open drawer mode '{options.OpenDrawerMode}'."),
        };

        var printContext = RegisterReceiptPrintContext.CreatePos(new PosPrintingOptions { OpenDrawer = openDrawer });

        return new RegisterReceiptContext(registerReceiptRequest, printContext);
    }

    /// <summary>
    /// Builds a text-only receipt confirming the sale of each gift card contained in the paid order.
    /// </summary>
    /// <param name="order">The paid order to process. Must be a non-null value.</param>
    /// <param name="options">An object containing configuration options to use when processing the order. Cannot be null.</param>
    /// <returns>When the feature is disabled, the order contains no gift card product or the order is not processable, <see langword="null"/>. Otherwise a text print context containing the confirmation.</returns>
    public TextPrintContext? TryCreateGiftCardSaleConfirmation(OrderEx order, ShopifyOptions options)
    {
        Guard.IsNotNull(order);
        Guard.IsNotNull(options);

        if (!options.PrintGiftCardSaleConfirmation)
        {
            return null;
        }

        // A line with null CurrentQuantity passes this filter, since null is not equal to 0.
        var giftCardLineItems = order.LineItems
            .Where(i => i.IsGiftCard() && i.CurrentQuantity != 0)
            .ToArray();

        if (giftCardLineItems.Length == 0)
        {
            return null;
        }

        // Stricter than IsOrderProcessable, which also accepts refunded and partially refunded
        // orders.
        if (!string.Equals(order.FinancialStatus, "paid", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        if (!IsOrderProcessable(order, options))
        {
            return null;
        }

        // Falls back to EUR when the order has no currency.
        var currency = string.IsNullOrEmpty(order.Currency) ? "EUR" : order.Currency;
        string FormatAmount(decimal amount) => $"{new Amount(amount).ToString(SlovakCulture)} {currency}";

        var confirmation = new System.Text.StringBuilder();

        // Keep the timestamp on a single line, prefixed with "Dátum predaja: " label.
        var soldAt = order.ProcessedAt ?? order.CreatedAt;
        if (soldAt != null)
        {
            confirmation.AppendLine($"Dátum predaja: {FormatSaleDate(soldAt.Value)}");
        }

        // Keep the order number on a separate line, prefixed with "Číslo objednávky: " label.
        confirmation.AppendLine($"Číslo objednávky: {order.Name}");

        confirmation
            .AppendLine()
            .Append(TextToken.Create(format: TextFormats.Bold, content: "POTVRDENIE O PREDAJI DARČEKOVEJ KARTY").ToString());

        // Each line adds unit price × quantity − discounts. For example, 2 cards at 25 with a
        // discount of 5 add 45.
        decimal total = 0;
        foreach (var giftCardLineItem in giftCardLineItems)
        {
            var unitPrice = giftCardLineItem.Price ?? 0;
            // Quantity falls back to Quantity and then to 1 when CurrentQuantity is null.
            var quantity = (decimal)(giftCardLineItem.CurrentQuantity ?? giftCardLineItem.Quantity ?? 1);
            // Discount amounts are strings parsed with the invariant culture. Unparsable values
            // count as 0.
            var discountAmount = (giftCardLineItem.DiscountAllocations ?? Enumerable.Empty<DiscountAllocation>()).Sum(i => decimal.TryParse(i.Amount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var amount) ? amount : 0m);
            total += unitPrice * quantity - discountAmount;

            confirmation
                .AppendLine()
                .AppendLine($"{quantity.ToString("0.##", SlovakCulture)}x {giftCardLineItem.Name}");

            // One line per gift card number.
            foreach (var giftCardCode in order.GetGiftCardMaskedCodes(giftCardLineItem.Id))
            {
                confirmation.AppendLine($"Číslo karty: {giftCardCode}");
            }

            // A discount line is printed only for a positive discount.
            if (discountAmount > 0)
            {
                confirmation.AppendLine($"Zľava: -{FormatAmount(discountAmount)}");
            }
        }

        confirmation
            .AppendLine()
            .Append(TextToken.Create(format: TextFormats.Bold, content: $"SPOLU: {FormatAmount(total)}").ToString());

        var paymentMethod = order.GetPaymentDisplayName();
        if (paymentMethod != null)
        {
            confirmation
                .AppendLine()
                .AppendLine($"Spôsob úhrady: {paymentMethod}");
        }

        // A fixed VAT statement is appended to every confirmation.
        confirmation
            .AppendLine()
            .AppendLine("Predaj viacúčelového poukazu nie je predmetom DPH podľa § 9a ods. 5 zákona č. 222/2004 Z. z.");

        // Unlike the cash transfer receipt, this reads the code through GetCashRegisterCode.
        return new TextPrintContext(confirmation.ToString(), NonfiscalReceiptContentFlags.None, options.GetCashRegisterCode());
    }

    /// <summary>
    /// Converts to the machine's local time zone and formats as day.month.year with a 24-hour time.
    /// The invariant culture keeps the separators fixed.
    /// </summary>
    internal static string FormatSaleDate(DateTimeOffset soldAt)
    {
        return soldAt.ToLocalTime().ToString("d.M.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The checks run in a fixed order, and the first failure logs a warning and returns false.
    /// </summary>
    private bool IsOrderProcessable(Order order, ShopifyOptions options)
    {
        Guard.IsNotNull(order);
        Guard.IsNotNull(options);

        var expectedLocationId = options.GetLocationId();
        // An order without a location ID is not rejected here.
        if (order.LocationId != null && order.LocationId != expectedLocationId)
        {
            _logger.LogWarning("Webhook delivery for order {orderName} will not be processed. Order location ID {orderLocationId} does not match configured location ID {expectedLocationId}.",
                order.Name,
                order.LocationId,
                expectedLocationId);

            return false;
        }

        // Status matching ignores case. A null status fails and is logged as null.
        var financialStatus = order.FinancialStatus?.ToLowerInvariant();
        if (financialStatus is not ("paid" or "refunded" or "partially_refunded"))
        {
            _logger.LogWarning("Webhook delivery for order {orderName} will not be processed. Unprocessable order financial status {orderFinancialStatus}. Expected statuses are 'paid', 'refunded' or 'partially_refunded'.",
                order.Name,
                financialStatus);

            return false;
        }

        // Check that the order has an actual payment gateway recorded.
        var actualPaymentName = order.GetActualPaymentGatewayName();
        // Orders with no actual gateway name are rejected before any gift card or allowed-list
        // checks.
        if (string.IsNullOrEmpty(actualPaymentName))
        {
            _logger.LogWarning("Webhook delivery for order {orderName} will not be processed. Order has no payment gateway recorded ({paymentNames}).",
                order.Name,
                order.PaymentGatewayNames == null ? "<none>" : string.Join(",", order.PaymentGatewayNames));

            return false;
        }

        // Gift card payments are rejected before the whitelist check so they cannot slip through previously allowed payment gateways.
        if (order.HasGiftCardPayment() && !options.ProcessGiftCardPayments)
        {
            // The null-forgiving join relies on HasGiftCardPayment implying that gateway names
            // exist.
            _logger.LogWarning("Webhook delivery for order {orderName} will not be processed. Order is paid by gift card ({paymentNames}) and processing of gift card payments is disabled.",
                order.Name,
                string.Join(",", order.PaymentGatewayNames!));

            return false;
        }

        // Gift card payments are always allowed once they pass the ProcessGiftCardPayments guard above.
        if (ShopifyExtensions.IsGiftCardPaymentGatewayName(actualPaymentName))
        {
            return true;
        }

        // Charge is processed only when the actual payment gateway is in the whitelist.
        var allowedGateways = options.GetAllowedPaymentGatewayNames();
        // Entries are trimmed and compared ignoring case. Null entries never match, and an empty
        // list rejects every gateway that is not a gift card.
        if (!allowedGateways.Any(allowed => string.Equals(allowed?.Trim(), actualPaymentName, StringComparison.OrdinalIgnoreCase)))
        {
            _logger.LogWarning("Webhook delivery for order {orderName} will not be processed. Actual payment gateway '{actualGateway}' is not whitelisted (AllowedPaymentGatewayNames: [{allowed}]).",
                order.Name,
                actualPaymentName,
                string.Join(", ", allowedGateways));

            return false;
        }

        return true;
    }

    /// <summary>
    /// Cash rounding to a fixed step such as 0.05.
    /// </summary>
    public sealed class RoundingHelper
    {
        /// <summary>
        /// Rounds the magnitude to the nearest multiple of threshold and keeps the sign. An exact
        /// half rounds down: 10.025 gives 10.00. Any non-zero magnitude below threshold is raised
        /// to it, so 0.02 becomes 0.05. A zero amount or a non-positive threshold is returned
        /// unchanged.
        /// </summary>
        public static Amount RoundAmount(Amount amount, decimal threshold)
        {
            if (amount == 0 || threshold <= 0)
            {
                return amount;
            }

            var absAmount = Math.Abs(amount);
            var sign = amount < 0 ? -1 : 1;

            if (absAmount < threshold)
            {
                absAmount = threshold;
            }
            else
            {
                // With 10.03 and 0.05, the remainder is 0.03. That exceeds the half step of 0.025,
                // so 0.02 is added to give 10.05.
                var remainder = absAmount % threshold;
                var halfThreshold = threshold / 2;

                if (remainder > halfThreshold)
                {
                    absAmount += threshold - remainder;
                }
                else
                {
                    absAmount -= remainder;
                }
            }

            return absAmount * sign;
        }

        /// <summary>
        /// Returns the signed adjustment, rounded minus original. For example, 10.03 gives +0.02
        /// and 10.02 gives -0.02.
        /// </summary>
        public static RoundingAmount GetRoundingAmount(Amount amount, decimal threshold)
        {
            return RoundAmount(amount, threshold) - amount;
        }
    }
}
