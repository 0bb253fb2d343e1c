namespace WellaLio.Core.Printing.Models
{
    /// <summary>
    /// Represents wide and tall monochrome graphics
    /// recorded to printer storage and printed on the receipt.
    /// </summary>
    public enum LogoSize
    {
        /// <summary>
        /// Standard logo size (height &lt;= 48 pixels and width &lt;= 528 pixels).
        /// </summary>
        Normal = 0,

        /// <summary>
        /// DoubleWidth and DoubleHeight are bits; Quadruple is their sum, 1 + 2 = 3.
        /// </summary>
        DoubleWidth = 1,

        DoubleHeight = 2,

        /// <summary>
        /// Quadruple logo size (height &lt;= 96 pixels and width to 1024 pixels).
        /// </summary>
        Quadruple = DoubleWidth + DoubleHeight,
    }
}
