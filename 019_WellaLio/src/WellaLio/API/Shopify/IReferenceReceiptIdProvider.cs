/*
 * Asynchronously resolves an external ID to a reference receipt ID, with support for cancellation.
 */
namespace WellaLio.API.Shopify;

public interface IReferenceReceiptIdProvider
{
	Task<ReferenceReceiptId> GetReferenceReceiptIdAsync(
		ID externalId,
		CancellationToken cancellationToken);
}
