namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// A value indicating how QR code is printed.
    /// </summary>
    public enum EscPosQrCodeMode
    {
        /// <summary>
        /// Use native ESC/POS commands for printing QR code.
        /// </summary>
        EscPos,

        /// <summary>
        /// Print QR code as a bitmap image.
        /// </summary>
        Bitmap,

        /// <summary>
        /// Print QR code as a bitmap image rendered using SanStandard specific function.
        /// </summary>
        Sanei,
    }
}
