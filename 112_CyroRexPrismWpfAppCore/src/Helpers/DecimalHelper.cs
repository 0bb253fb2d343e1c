/*
 * Computes one over ten to the scale: scale 2 yields 0.01.
 */
namespace CyroRex.PrismWpfApp.Core.Helpers;

public static class DecimalHelper
{
    public static decimal GetMinimalPositiveValueForScale(int scale)
    {
        return decimal.One / (decimal)System.Math.Pow(10, scale);
    }
}
