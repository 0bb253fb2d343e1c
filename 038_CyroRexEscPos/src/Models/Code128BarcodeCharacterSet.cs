/*
 * Lists the Code128 character sets; each value is the ASCII letter A, B or C that follows 0x7B.
 */
namespace CyroRex.EscPos.Models
{
    public enum Code128BarcodeCharacterSet : int
    {
        CodeA = 0x41,
        CodeB = 0x42,
        CodeC = 0x43
    }
}
