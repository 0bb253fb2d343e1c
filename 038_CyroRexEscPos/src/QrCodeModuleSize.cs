/*
 * Module size 1 to 8, sent as the single payload byte of SetQrCodeModuleSize.
 */
namespace CyroRex.EscPos;

public enum QrCodeModuleSize
{
    Size1 = 1,
    Size2 = 2,
    Size3 = 3,
    Size4 = 4,
    Size5 = 5,
    Size6 = 6,
    Size7 = 7,
    Size8 = 8
}
