/*
 * Tests a double for a whole value through the decimal check.
 */
namespace CyroRex.Math.Extensions
{
    public static class DoubleExtensions
    {
        public static bool IsIntegralValue(this double value)
        {
            return ((decimal) value).IsIntegralValue();
        }
    }
}
