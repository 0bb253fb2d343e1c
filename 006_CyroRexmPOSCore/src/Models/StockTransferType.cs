/*
 * The kind of stock movement, including sale, invoice and correction; zero means unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum StockTransferType
    {
        Unknown = 0x00,
        Income = 0x01,
        Outcome = 0x02,
        Transfer = 0x03,
        Sale = 0x04,
        Invoice = 0x05,
        Correction = 0x06
    }
}
