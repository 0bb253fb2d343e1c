/*
 * Two QR code modes; EscPos has value zero, so it is the default.
 */
namespace WellaLio.Infrastructure.Printing.Configuration;

public enum EscPosQrCodeMode
{
    EscPos,
    Bitmap,
}
