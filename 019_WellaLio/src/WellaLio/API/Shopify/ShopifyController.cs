/*
 * Exposes versioned HTTP endpoints that turn Shopify order updates, cash transfers, invoice
 * payments and receipt copy requests into receipt registrations or printouts on the client taken
 * from the provider. Each action first reads the current options and stops if the module is
 * disabled, then passes the body to the receipt factory and calls the client. Most actions answer
 * 200 OK when the client reports success and 202 Accepted for any other result. Order updates also
 * print a gift card sale confirmation, and a shared registry of order IDs keeps it from being
 * printed twice.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using WellaLio;

namespace WellaLio.API.Shopify {

    /// <summary>
    /// Routes resolve to api/v{version}/extensions/Shopify/&lt;action&gt;, because [controller]
    /// takes the class name without its Controller suffix.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/v{version:apiVersion}/extensions/[controller]")]
    public class ShopifyController : ControllerBase {
        private readonly Client _client;
        private readonly IShopifyReceiptFactory _receiptFactory;
        private readonly IOptionsMonitor<ShopifyOptions> _options;
        private readonly ILogger _logger;
        private readonly IReferenceReceiptIdProvider _referenceReceiptIdProvider;
        /// <summary>
        /// Duplicate confirmations are only caught across webhook deliveries if this registry keeps
        /// order IDs from one request to the next.
        /// </summary>
        private readonly IGiftCardSaleConfirmationRegistry _giftCardSaleConfirmations;

        public ShopifyController(
            IClientProvider clientProvider,
            IShopifyReceiptFactory receiptFactory,
            IGiftCardSaleConfirmationRegistry giftCardSaleConfirmations,
            IOptionsMonitor<ShopifyOptions> options,
            ILoggerFactory loggerFactory) {

            CommunityToolkit.Diagnostics.Guard.IsNotNull(clientProvider);

            // The client is resolved once per controller instance and is used by every action and
            // by the reference receipt ID provider.
            _client = clientProvider.GetClient();
            _receiptFactory = receiptFactory;
            _giftCardSaleConfirmations = giftCardSaleConfirmations;
            // The provider gets the same client and options monitor, so refund reference lookups
            // go to the client that also registers the receipt.
            _referenceReceiptIdProvider = new ReferenceReceiptIdProvider(_client, options); ;
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _logger = loggerFactory.CreateLogger<ShopifyController>();
        }

        [HttpPost("order_update")]
        public async Task<ActionResult> OrderUpdatedAsync(
            [FromBody] OrderEx order,
            CancellationToken cancellationToken) {

            ShopifyOptions options = GetOptionsForActiveModule();

            // Registration runs first, and its result is the response. Errors from confirmation
            // printing are caught inside and never change that response. An exception during
            // registration ends the request before any confirmation is printed.
            ActionResult result = await RegisterOrderReceiptAsync(order, options, cancellationToken).ConfigureAwait(false);
            await PrintGiftCardSaleConfirmationAsync(order, options, cancellationToken).ConfigureAwait(false);

            return result;
        }

        private async Task PrintGiftCardSaleConfirmationAsync(
            OrderEx order,
            ShopifyOptions options,
            CancellationToken cancellationToken) {

            // Null means the order needs no gift card confirmation.
            TextPrintContext? context = _receiptFactory.TryCreateGiftCardSaleConfirmation(order, options);
            if (context == null) {
                return;
            }

            long orderId = order.Id ?? throw new InvalidOperationException("Order ID expected.");

            // TryAdd claims the order ID before printing, so a repeated webhook for the same order
            // finds the ID taken and prints nothing.
            if (!_giftCardSaleConfirmations.TryAdd(orderId)) {
                _logger.LogInformation(
                    "Skipping gift card sale confirmation for order {orderName}: it was already printed — assuming this is a duplicate webhook delivery.",
                    order.Name);
                return;
            }

            try {
                PrintResult result = await _client.PrintTextAsync(context, cancellationToken).ConfigureAwait(false);
                _logger.LogInformation("Gift card sale confirmation for order {orderName} printed: {printed}.", order.Name, result.Printed);
            }
            catch (Exception ex) {
                // Releasing the claim lets a later delivery of the same order try the print again;
                // the exception is logged and not rethrown. A print that returns without throwing
                // keeps the claim, even when Printed is false.
                _giftCardSaleConfirmations.Remove(orderId);
                _logger.LogError(ex, "Printing of gift card sale confirmation for order {orderName} failed.", order.Name);
            }
        }

        private async Task<ActionResult> RegisterOrderReceiptAsync(
            OrderEx order,
            ShopifyOptions options,
            CancellationToken cancellationToken) {

            // The factory looks up the reference receipt ID of refunds through the provider.
            RegisterReceiptContext context = await _receiptFactory.TryCreateAsync(order, options, _referenceReceiptIdProvider, cancellationToken).ConfigureAwait(false);
            // Null means the order yields no receipt to register, and the request is still
            // answered with 200 OK.
            if (context == null) {
                return Ok();
            }

            RegisterReceiptResult result = await _client.RegisterReceiptAsync(context.RegisterReceiptRequest, context.PrintContext, cancellationToken);

            // Any value other than true yields 202 Accepted rather than an error status.
            if (result.IsSuccessful == true) {
                return Ok();
            }
            else {
                return Accepted();
            }
        }

        [HttpPost("cash_transfer")]
        public async Task<ActionResult> CreateCashTransferAsync(
            [FromBody] ShopifyCashTransferCreateContextDto cashTransferDto,
            CancellationToken cancellationToken) {

            ShopifyOptions options = GetOptionsForActiveModule();

            // A cash transfer is only printed as a text document; no receipt is registered.
            TextPrintContext context = _receiptFactory.Create(cashTransferDto, options);

            PrintResult printResult = await _client.PrintTextAsync(context, cancellationToken).ConfigureAwait(false);

            // Any Printed value other than true gives 202; both responses carry the same empty
            // result object.
            if (printResult.Printed == true) {
                return Ok(new ShopifyCashTransferResult());
            }
            else {
                return Accepted(new ShopifyCashTransferResult());
            }
        }

        [HttpPost("invoice_payment")]
        public async Task<ActionResult> CreateInvoicePaymentAsync(
            [FromBody] ShopifyInvoicePaymentCreateContextDto invoicePaymentDto,
            CancellationToken cancellationToken) {

            ShopifyOptions options = GetOptionsForActiveModule();

            RegisterReceiptRequest context = _receiptFactory.Create(invoicePaymentDto, options);

            // This overload registers the receipt without a print context, unlike the order path.
            RegisterResult result = await _client.RegisterReceiptAsync(context, cancellationToken);

            if (result.IsSuccessful == true) {
                return Ok(new ShopifyInvoicePaymentResult());
            }

            return Accepted(new ShopifyInvoicePaymentResult());
        }

        /// <summary>
        /// This has the same name as the cash transfer action but different parameters, so it is an
        /// overload bound to its own route.
        /// </summary>
        [HttpPost("receipt_copy")]
        public async Task<ActionResult<PrintResult>> CreateCashTransferAsync(
           [FromBody] ShopifyReceiptCopyContextDto context,
           CancellationToken cancellationToken) {

            ORPCode cashRegisterCode = GetOptionsForActiveModule().GetCashRegisterCode();

            // The reference ID comes from the order ID; for example, OrderId 123 gives
            // shopify-123. The copy is printed on the configured cash register.
            ID referenceReceiptId = new ID($"shopify-{context.OrderId}");
            PrintResult result = await _client.PrintReceiptCopyAsync(cashRegisterCode, referenceReceiptId, cancellationToken);

            // Returns 200 with the PrintResult whatever it reports, unlike the other actions.
            return Ok(result);
        }

        private ShopifyOptions GetOptionsForActiveModule() {
            // CurrentValue is read on every call, so options changed while the app runs apply from
            // the next request.
            ShopifyOptions options = _options.CurrentValue;

            // A disabled module throws here, before any factory or client call is made.
            if (!options.IsEnabled) {
                throw new InvalidOperationException($"The Shopify module is marked as inactive.");
            }

            return options;
        }
    }
}
