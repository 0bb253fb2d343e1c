/*
 * Tests a float for a whole value through the decimal check.
 */
namespace CyroRex.Math.Extensions
{
    public static class FloatExtensions
    {
        public static bool IsIntegralValue(this float value)
        {
            return ((decimal)value).IsIntegralValue();
        }
    }
}
