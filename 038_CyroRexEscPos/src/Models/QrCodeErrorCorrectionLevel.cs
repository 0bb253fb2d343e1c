/*
 * Lists the QR error correction levels L, M, Q and H, coded as the ASCII characters '0' to '3'.
 */
namespace CyroRex.EscPos.Models
{
    public enum QrCodeErrorCorrectionLevel : int
    {
        LevelL = 0x30,
        LevelM = 0x31,
        LevelQ = 0x32,
        LevelH = 0x33
    }
}
