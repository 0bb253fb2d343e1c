namespace CyroRex.GardaVio
{
    /// <summary>
    /// Specifies the valid baud rates for setting up a serial port of a CHDU device.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduPrinterBaudRate
#pragma warning restore CA1027
    {
        /// <summary>
        /// Communication at 9600 baud.
        /// </summary>
        Rate9600 = 9600,

        /// <summary>
        /// Communication at 19200 baud.
        /// </summary>
        Rate19200 = 19200,

        /// <summary>
        /// Communication at 38400 baud.
        /// </summary>
        Rate38400 = 38400,

        /// <summary>
        /// Communication at 57600 baud.
        /// </summary>
        Rate57600 = 57600,

        /// <summary>
        /// Communication at 115200 baud.
        /// </summary>
        Rate115200 = 115200
    }
}
