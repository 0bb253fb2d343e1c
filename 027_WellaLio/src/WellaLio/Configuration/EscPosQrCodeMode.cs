/*
 * QR code rendering choices; only EscPos and Bitmap convert successfully when settings are bound.
 */
namespace WellaLio.Configuration
{
    public enum EscPosQrCodeMode
    {
        EscPos, Bitmap, Sanei, Masung
    }
}
