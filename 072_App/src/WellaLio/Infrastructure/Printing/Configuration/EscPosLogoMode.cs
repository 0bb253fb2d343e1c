namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// A value indicating how the logo is printed.
    /// </summary>
    public enum EscPosLogoMode
    {
        /// <summary>
        /// Print logo as normal.
        /// </summary>
        Normal,

        /// <summary>
        /// Print logo with double width.
        /// </summary>
        DoubleWidth,

        /// <summary>
        /// Print logo with double height.
        /// </summary>
        DoubleHeight,

        /// <summary>
        /// Print logo with double width and double height.
        /// </summary>
        Quadruple,
    }
}
