/*
 * A VAT category paired with its rate. Both are bytes, so a rate is a whole number from 0 to 255.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IVatInfo
    {
        byte Category { get; }

        byte Rate { get; }
    }
}
