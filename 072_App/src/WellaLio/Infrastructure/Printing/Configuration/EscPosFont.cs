namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// A value indicating which font is used when printing with ESC/POS.
    /// </summary>
    public enum EscPosFont
    {
        /// <summary>
        /// Font A.
        /// </summary>
        FontA,

        /// <summary>
        /// Font B.
        /// </summary>
        FontB,

        /// <summary>
        /// Font C.
        /// </summary>
        FontC,
    }
}
