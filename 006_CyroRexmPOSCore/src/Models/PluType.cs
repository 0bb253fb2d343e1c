/*
 * Kinds of Plu article; zero means unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum PluType
    {
        Unknown = 0x00,
        Recipe = 0x01,
        StockItem = 0x02,
        Credit = 0x03,
        Discount = 0x04,
        Service = 0x05
    }
}
