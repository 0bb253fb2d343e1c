using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Infrastructure.Printing.Printers.Email
{
    /// <summary>
    /// Represents factory for createing write receipt file contexts.
    /// </summary>
    public interface IReceiptFileContextFactory
    {
        /// <summary>
        /// Crates a new receipt file context.
        /// </summary>
        /// <param name="printContext">Print context.</param>
        /// <param name="options">Printing options.</param>
        ReceiptFileContext Create(ReceiptPrintContext printContext, PrintingOptions options);
    }
}
