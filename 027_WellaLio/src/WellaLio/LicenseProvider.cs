namespace WellaLio;

/// <summary>
/// The local (USB) POS printer connection that the client's printer factory asks for: it connects to the
/// printer for the drawer printer and pings it for the printer selector. No provider of it exists in this
/// environment (the factory's CreateNullLicense gives none), so USB printing is refused.
/// </summary>
internal interface LicenseProvider : Cryptography.Mac.Operations.IPosPrinterConnector, DeviceDiscovery.IProtocol
{
}
