namespace WellaLio.Core.Printing
{
    /// <summary>
    /// Values are exclusive rather than flags; Center and Right are separate values, not bits to
    /// combine.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Align to the left.
        /// </summary>
        Left = 0b0,

        /// <summary>
        /// Align to the center.
        /// </summary>
        Center = 0b01,

        /// <summary>
        /// Align to the right.
        /// </summary>
        Right = 0b10
    }
}
