namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Specifies a PDF page orientation.
    /// </summary>
    public enum PdfPageOrientation
    {
        /// <summary>
        /// Portrait orientation where the PDF file's height is greater that its width.
        /// </summary>
        Portrait,

        /// <summary>
        /// Landscape orientation where the PDF file's height is less that its width.
        /// </summary>
        Landscape,
    }
}
