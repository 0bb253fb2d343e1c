/*
 * Holds the inclusive bounds, 1 to 5, for valid VAT category numbers.
 */
namespace CyroRex.mPOS.Fiscals.Virtual
{
    public class Constants
    {
        public const byte MinVatCategoryNumber = 1;
        public const byte MaxVatCategoryNumber = 5;
    }
}
