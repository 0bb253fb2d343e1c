/*
 * Position of barcode HRI text: none, above, below or both. Both is 3, the sum of Above and Below.
 */
namespace WellaLio.Core.Printing.Models
{
    public enum BarcodeHriPosition
    {
        None = 0,
        Above = 1,
        Below = 2,
        Both = 3
    }
}
