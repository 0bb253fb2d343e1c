/*
 * Kind of stock movement; Unknown is 0, the value of an unset field.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum StockTransferType
    {
        Unknown,
        Income,
        Outcome,
        Transfer,
        Sale,
        Invoice,
        Correction
    }
}
