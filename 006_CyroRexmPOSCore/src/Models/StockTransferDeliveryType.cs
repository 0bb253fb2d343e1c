/*
 * How a stock transfer is delivered; None is a distinct member, separate from Unknown at zero.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum StockTransferDeliveryType
    {
        Unknown = 0x00,
        None = 0x01,
        Cartage = 0x02,
        PostOffice = 0x03,
        Courier = 0x04,
        PickUp = 0x05
    }
}
