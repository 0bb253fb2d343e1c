namespace WellaLio;

internal enum PosPrinterConnection
{
    Internal,
    Usb,
}
