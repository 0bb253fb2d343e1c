/*
 * Contract that turns a receipt print context plus printing options into a ReceiptFileContext.
 */
using WellaLio.Core.Printing;

namespace WellaLio.Infrastructure.Printing.Printers.Email;

public interface IReceiptFileContextFactory
{
    ReceiptFileContext Create(ReceiptPrintContext printContext, PrintingOptions options);
}
