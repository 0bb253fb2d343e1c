/*
 * Holds a printer baud rate in a plain get/set property with no validation.
 */
using Protocol;

namespace CollectionExtensions;

internal sealed class StorageDeviceOptions
{
    private BaudRate printerBaudRate;
    public BaudRate PrinterBaudRate
    {
        get => this.printerBaudRate;
        set => this.printerBaudRate = value;
    }
}
