using VatRates;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// The QR payment renderers (senders of a payment to a printer or display), found by name.
/// </summary>
internal interface IRendererRegistry
{
    bool TryGetRenderer(QrPaymentRendererName rendererName, out IQrPaymentSender renderer);
}
