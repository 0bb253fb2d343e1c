namespace WellaLio;

public enum PosPrinterConnection
{
    /// <summary>
    /// Internal is 0, so an unset value means Internal.
    /// </summary>
    Internal,
    Usb,
}
