/*
 * Contract that turns Shopify cash transfers, invoice payments and orders into print or
 * receipt-registration requests, each shaped by the given ShopifyOptions.
 */
using Microsoft.Extensions.DependencyInjection;

namespace WellaLio.API.Shopify;

public interface IShopifyReceiptFactory
{
	TextPrintContext Create(
		ShopifyCashTransferCreateContextDto cashTransfer,
		ShopifyOptions options);
	RegisterReceiptRequest Create(
		ShopifyInvoicePaymentCreateContextDto invoicePayment,
		ShopifyOptions options);
	/// <summary>
	/// Takes a reference receipt ID provider and a cancellation token.
	/// </summary>
	Task<RegisterReceiptContext> TryCreateAsync(
		OrderEx order,
		ShopifyOptions options,
		IReferenceReceiptIdProvider referenceReceiptIdProvider,
		CancellationToken cancellationToken);

	TextPrintContext TryCreateGiftCardSaleConfirmation(
		OrderEx order,
		ShopifyOptions options);
}
