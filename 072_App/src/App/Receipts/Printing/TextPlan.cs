/*
 * Prints a nonfiscal slip. After the printer is initialized, the optional seller identity block
 * from IdentityPrinterBase is written, then the context's text tokens are rendered through
 * TokenPrinter, and the finished document is returned. The formatter and the context both come
 * from the print job passed to the constructor.
 */
using System;

using App.Text;
using WellaLio.Core.Printing;
using App.Serialization;
using EscPosRendering;

namespace App.Receipts.Printing
{
    internal sealed class TextPlan : IdentityPrinterBase, PrintJob
    {
        // Fields/constants
        private readonly NonfiscalReceiptPrintContext printContext;
        
        // Constructors
        public TextPlan(PrintJob2<NonfiscalReceiptPrintContext> context)
            : base(context?.Formatter)
        {
            if (context == null)
            {
                throw new ArgumentNullException(StringTable.GetString74());
            }
            
            printContext = context.Context;
        }

        // Properties
        private NonfiscalReceiptPrintContext PrintContext => printContext;

        // Methods
        public PrintDocument PrintRequests()
        {
            NonfiscalReceiptPrintContext print = PrintContext;
            ITextPrinter engine = Printer;
            
            // Initializing first separates this slip from earlier output.
            engine.InitializePrinter();
            // With no identity, the slip goes straight from initialization to the text.
            if (print.Identity != null)
            {
                PrintIdentity(print.Identity);
            }

            // The text is printed with default PrintOptionFlags, and Begin is called after it,
            // just before Finish produces the PrintDocument.
            TokenPrinter.PrintText(print.Text, engine, default(PrintOptionFlags));
            engine.Begin();
            return engine.Finish();
        }
    }
}
