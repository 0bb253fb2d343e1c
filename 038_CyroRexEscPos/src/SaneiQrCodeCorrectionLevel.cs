/*
 * Correction levels L to H numbered 1 to 4, sent as SaneiPrinter's correction byte.
 */
namespace CyroRex.EscPos;

public enum SaneiQrCodeCorrectionLevel
{
    L = 1,
    M,
    Q,
    H
}
