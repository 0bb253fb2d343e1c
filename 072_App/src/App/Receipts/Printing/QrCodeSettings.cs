using WellaLio.Infrastructure.Printing.Configuration;

namespace App.Receipts.Printing
{
  /// <summary>
  /// Immutable QR code mode and enabled flag; DeepClone returns a new instance with the same
  /// values.
  /// </summary>
  internal class QrCodeSettings : IDeepCloneable<QrCodeSettings>, IDeepCloneable
  {
    private readonly EscPosQrCodeMode qrCodeMode;
    private readonly bool isEnabled;

    public QrCodeSettings(EscPosQrCodeMode qrCodeMode, bool isEnabled)
    {
      this.qrCodeMode = qrCodeMode;
      this.isEnabled = isEnabled;
    }

    public EscPosQrCodeMode QrMode => qrCodeMode;

    public bool Enabled => isEnabled;

    public QrCodeSettings DeepClone()
    {
      return new QrCodeSettings(QrMode, Enabled);
    }

    object IDeepCloneable.DeepClone()
    {
      return DeepClone();
    }
  }
}
