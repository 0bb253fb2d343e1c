namespace WellaLio.API.Shopify; 
/// <summary>
/// Request body for a receipt copy; the order ID forms the reference receipt ID.
/// </summary>
public class ShopifyReceiptCopyContextDto {
    /// <summary>
    /// Shopify's original order ID.
    /// </summary>
    public long OrderId { get; set; } 
}
