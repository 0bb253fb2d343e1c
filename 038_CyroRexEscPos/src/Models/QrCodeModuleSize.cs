/*
 * Lists the QR module sizes 1 to 8; each member's numeric value equals its size number.
 */
namespace CyroRex.EscPos.Models
{
    public enum QrCodeModuleSize : int
    {
        Size1 = 0x01,
        Size2 = 0x02,
        Size3 = 0x03,
        Size4 = 0x04,
        Size5 = 0x05,
        Size6 = 0x06,
        Size7 = 0x07,
        Size8 = 0x08
    }
}
