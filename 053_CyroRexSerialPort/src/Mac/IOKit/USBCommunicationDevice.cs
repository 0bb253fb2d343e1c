namespace CyroRex.Mac.IOKit
{
    /// <summary>
    /// A serial port of a USB device, as the IOKit registry reports it. ComName is the callout
    /// device to open, e.g. "/dev/cu.usbserial-1410".
    /// </summary>
    public sealed record USBCommunicationDevice(
        string VendorString, int VendorID, string ProductString, int ProductID, string ComName);
}
