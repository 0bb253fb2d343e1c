namespace CyroRex.GardaVio
{
    /// <summary>
    /// Specifies the serial port of a CHDU device.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduPrinterPort
#pragma warning restore CA1027
    {
        /// <summary>
        /// The courtesy printer port (serial).
        /// </summary>
        Output = (byte) '1',

        /// <summary>
        /// The journal printer port (serial).
        /// </summary>
        Input = (byte) '2'
    }
}
