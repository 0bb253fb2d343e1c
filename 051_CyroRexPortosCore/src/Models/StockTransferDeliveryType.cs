/*
 * Delivery method for a stock transfer; Unknown (0) is distinct from an explicit None.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum StockTransferDeliveryType
    {
        Unknown,
        None,
        Cartage,
        PostOffice,
        Courier,
        PickUp
    }
}
