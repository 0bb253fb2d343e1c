/*
 * Turns a receipt-copy print job into an ordinary receipt print job. Settings and formatter are
 * reused as they are, and only the copy context's Identity and Request are carried into the new
 * ReceiptPrintContext.
 */
using System;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
  internal static class PrintContextExtensions
  {
    public static PrintJob2<ReceiptPrintContext> ToPrintJob(this PrintJob2<ReceiptCopyPrintContext> printJob)
    {
      return new PrintJob2<ReceiptPrintContext>(printJob.Context.ToPrintContext(), printJob.Settings, printJob.Formatter);
    }

    public static ReceiptPrintContext ToPrintContext(this ReceiptCopyPrintContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      return new ReceiptPrintContext(context.Identity, context.Request);
    }
  }
}
