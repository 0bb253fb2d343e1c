namespace CyroRex.GardaVio
{
    /// <summary>
    /// Defines the types of a CHDU block.
    /// </summary>
#pragma warning disable CA1027 // Mark enums with FlagsAttribute
    public enum ChduBlockType
#pragma warning restore CA1027
    {
        /// <summary>
        /// The block is a normal data block.
        /// </summary>
        Data = 83,

        /// <summary>
        /// The block contains a printed data.
        /// </summary>
        PrintedData = 80
    }
}
