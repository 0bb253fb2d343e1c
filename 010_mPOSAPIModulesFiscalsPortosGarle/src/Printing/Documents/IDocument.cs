namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Printing.Documents
{
    /// <summary>
    /// Defines operations for documents.
    /// </summary>
    internal interface IDocument
    {
        /// <summary>
        /// Returns document content as bytes which can be printed to
        /// specifid output and format.
        /// </summary>
        byte[] GetBytes();

        /// <summary>
        /// Returns document content as string for printing output.
        /// </summary>
        string GetPrintOutput();
    }
}
