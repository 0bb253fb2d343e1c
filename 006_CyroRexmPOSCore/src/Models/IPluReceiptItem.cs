/*
 * One receipt line, naming a Plu by id and giving its quantity.
 */
namespace CyroRex.mPOS.Core.Models
{
    using CyroRex.Math;

    public interface IPluReceiptItem
    {
        PluId PluId { get; }

        Quantity Quantity { get; }
    }
}
