/*
 * Lists the PDF417 error correction levels 0 to 8, each stored as the ASCII digit character '0' to
 * '8' (0x30 to 0x38).
 */
namespace CyroRex.EscPos.Models
{
    public enum Pdf417ErrorCorrectionLevel : int
    {
        Level0 = 0x30,
        Level1 = 0x31,
        Level2 = 0x32,
        Level3 = 0x33,
        Level4 = 0x34,
        Level5 = 0x35,
        Level6 = 0x36,
        Level7 = 0x37,
        Level8 = 0x38
    }
}
