/*
 * Lists QR code models 1 and 2, each coded as its ASCII digit character.
 */
namespace CyroRex.EscPos.Models
{
    public enum QrCodeModel : int
    {
        Model1 = 0x31, // 49
        Model2 = 0x32 // 50
    }
}
