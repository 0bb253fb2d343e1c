/*
 * Barcode element widths from UltraThin (1) to Thick (6); zero is not declared.
 */
namespace WellaLio.Core.Printing.Models
{
    public enum BarcodeElementWidth
    {
        UltraThin = 1,
        Thin = 2,
        Semithin = 3,
        Normal = 4,
        Semithick = 5,
        Thick = 6
    }
}
