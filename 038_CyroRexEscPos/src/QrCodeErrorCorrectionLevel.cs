/*
 * Error correction levels L, M, Q and H as bytes 48 to 51, ASCII '0' to '3'.
 */
namespace CyroRex.EscPos;

public enum QrCodeErrorCorrectionLevel
{
    LevelL = 48,
    LevelM = 49,
    LevelQ = 50,
    LevelH = 51
}
