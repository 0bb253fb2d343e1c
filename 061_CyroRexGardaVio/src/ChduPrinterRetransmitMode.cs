namespace CyroRex.GardaVio
{
    /// <summary>
    /// Specifies a re-transmit mode of data that is passed to a CHDU device.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduPrinterRetransmitMode
#pragma warning restore CA1027
    {
        /// <summary>
        /// None. Ignore received data.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Send data to the printer on first serial port only.
        /// </summary>
        RetransmitToCom1 = 0x01,

        /// <summary>
        /// Send data to the printer on the USB16 port only.
        /// </summary>
        RetransmitToUsb = 0x02,

        /// <summary>
        /// Send data to the printers on the first serial port and USB16 port only.
        /// </summary>
        RetransmitToCom1AndUsb = 0x03,

        /// <summary>
        /// Treat received data as commands. Not applicable to USB16 port.
        /// </summary>
        TreatAsCommand = 0x04
    }
}
