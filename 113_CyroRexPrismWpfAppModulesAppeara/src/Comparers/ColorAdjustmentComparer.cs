/*
 * Compares two ColorAdjustment values field by field over Colors, Contrast and
 * DesiredContrastRatio. Two nulls count as equal; exactly one null, found by the XOR test, counts
 * as unequal.
 */
using MaterialDesignThemes.Wpf;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Comparers;

internal static class ColorAdjustmentComparer
{
    public static bool AreEqual(ColorAdjustment x, ColorAdjustment y)
    {
        if (x is null && y is null)
            return true;

        if (x is null ^ y is null)
            return false;

        return x.Colors == y.Colors &&
               x.Contrast == y.Contrast &&
               x.DesiredContrastRatio == y.DesiredContrastRatio;
    }
}
