namespace CyroRex.GardaVio
{
    /// <summary>
    /// Specifies the drawer connector pin on the CHDU device to open the draw on.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduPrinterDrawerConnector
#pragma warning restore CA1027
    {
        /// <summary>
        /// The first printer drawer connector.
        /// </summary>
        /// <remarks>
        /// The actual connector of the CHDU device has 6 pins, while the first and last pins are not connected. The pin numbering of 1 is thus utilized to avoid confusion.
        /// </remarks>
        ConnectorPin2 = (byte) '1',

        /// <summary>
        /// The second printer drawer connector.
        /// </summary>
        /// <remarks>
        /// The actual connector of the CHDU device has 6 pins, while the first and last pins are not connected. The pin numbering of 2 is thus utilized to avoid confusion.
        /// </remarks>
        ConnectorPin5 = (byte) '2'
    }
}
