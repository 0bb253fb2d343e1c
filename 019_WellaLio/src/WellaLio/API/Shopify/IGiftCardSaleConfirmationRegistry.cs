/*
 * Registry contract keyed by order ID: TryAdd reports success, and Remove deletes an entry.
 */
namespace WellaLio.API.Shopify;

public interface IGiftCardSaleConfirmationRegistry
{
	bool TryAdd(long orderId);
	void Remove(long orderId);
}
