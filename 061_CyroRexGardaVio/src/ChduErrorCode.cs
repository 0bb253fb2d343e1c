namespace CyroRex.GardaVio
{
    /// <summary>
    /// Defines a list of error codes that can be reported by a CHDU device.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduErrorCode
#pragma warning restore CA1027
    {
        /// <summary>
        /// Indicates that no error has occurred.
        /// </summary>
        Uknnown = 0x00,

        /// <summary>
        /// Indicates that the device is locked and transfers will fail unless it is unlocked.
        /// </summary>
        StorageLocked = 0x01,

        /// <summary>
        /// The command was not transferred in the specific time after the previous command.
        /// </summary>
        /// <remarks>
        /// When using the USB port, a single command must be sent in one block. If it is fragmented into more blocks, the data storage controller will not recognize it as the command and mark transfer interrupted.
        /// </remarks>
        CommandTimeOut = (byte) 'T',

        /// <summary>
        /// More than 65535 bytes were sent in one block or the data was not transferred at the specified time.
        /// </summary>
        DataBlockTimeOut = (byte) 'D',

        /// <summary>
        /// A command other than '!' '?' 'D' 'R' 'Q' 'S' was detected.
        /// </summary>
        BadCommand = (byte) 'B',

        /// <summary>
        /// Some data are out of the range. The storage size is 32 MB and all accessible addresses must be under 0x02000000. However, a maximum of 28 bytes can be read within three bytes of this address (65528 bytes if the address is smaller by 32 bytes).
        /// </summary>
        ArgumentOutOfRange = (byte) 'R',

        /// <summary>
        /// Some data or options are wrong (for example baud rate or printing options).
        /// </summary>
        InvalidArgument = (byte) 'P',

        /// <summary>
        /// Change CTS signal on DB9 during the data transfer outside the command function or the CTS signal of the data is in the "busy" state for longer than 5 seconds.
        /// </summary>
        CtsError = (byte) 'C'
    }
}
