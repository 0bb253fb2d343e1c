/*
 * Where the readable text prints around a barcode; Both is 3, the sum of Above and Below.
 */
namespace CyroRex.EscPos;

public enum BarcodeHRIPostion : byte
{
    None = 0,
    Above = 1,
    Below = 2,
    Both = 3
}
