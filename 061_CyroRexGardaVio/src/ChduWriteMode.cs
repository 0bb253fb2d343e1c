namespace CyroRex.GardaVio
{
    /// <summary>
    /// Specifies the write mode of the <see cref="ChduDevice.WriteAsync(ChduBlockDataIndex,ChduBlockData,ChduWriteMode)"/> operation.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduWriteMode
#pragma warning restore CA1027
    {
        /// <summary>
        /// Write data to the data storage without printing.
        /// </summary>
        Save = (byte) 'S',

        /// <summary>
        /// Write data to the data storage and print the contents of the directory.
        /// </summary>
        SaveAndPrint = (byte) 'P'
    }
}
