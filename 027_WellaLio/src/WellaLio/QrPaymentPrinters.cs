using DeviceDiscovery;
using VatRates;

namespace WellaLio;

/// <summary>
/// The QR payment renderers and the printer of non-delivery notices that the client gives its QR payment
/// service. No file holds a renderer of QR payments or the layout of a non-delivery notice, so no renderer is
/// registered (the service refuses an unknown renderer) and a notice cannot be printed.
/// </summary>
internal sealed class QrPaymentPrinters : IRendererRegistry, INonDeliveryNotifier
{
    public bool TryGetRenderer(QrPaymentRendererName rendererName, out IQrPaymentSender renderer)
    {
        renderer = null!;
        return false;
    }

    public Task PrintNoticeAsync(QrPayment payment, CancellationToken cancellationToken)
        => throw new NotSupportedException("No layout of a QR payment non-delivery notice is available.");
}
