/*
 * Receipt printer that accepts only requests of type Invalid; before ReceiptPrinter gets the job,
 * the job's formatter is wrapped in a LineLimitedPrinter, and the barcode section is left out.
 */
using System;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal class DecoratedReceiptPrinter : ReceiptPrinter
    {
        // Constructors
        public DecoratedReceiptPrinter(PrintJob2<ReceiptPrintContext> context)
            : base(Decorate(context))
        {
            // Decorate runs inside the base constructor argument, so a null formatter throws
            // ArgumentNullException before this type check is reached.
            ReceiptType type = context.Context.Request.Data.ReceiptType;
            if (type != ReceiptType.Invalid)
            {
                throw new ArgumentException(StringTable.GetString183(), StringTable.GetString74());
            }
        }

        // Methods
        private static PrintJob2<ReceiptPrintContext> Decorate(PrintJob2<ReceiptPrintContext> context)
        {
            ITextPrinter engine = Decorate(context.Formatter);
            // The context and settings pass through unchanged; only the formatter is swapped for
            // the wrapper.
            return new PrintJob2<ReceiptPrintContext>(context.Context, context.Settings, engine);
        }
        
        private static ITextPrinter Decorate(ITextPrinter engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException(StringTable.GetString4());
            }

            var style = new LineLimit(2, StringTable.GetString184());
            // The wrapper is built with the inner printer's own line width and the LineLimit
            // style, so it reports the same width as the printer it wraps.
            return new LineLimitedPrinter(engine, engine.LineWidth, style);
        }
        
        protected override void PrintBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }
    }
}
