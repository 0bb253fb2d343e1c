using System;

using App.Text;
using EscPosRendering;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    /// <summary>
    /// Non-fiscal text document (as TextPlan is for the text printers): the optional seller block, then the
    /// token text.
    /// </summary>
    internal sealed class DocumentRenderer<T> : PrintDocumentBase<T>, ITypedWriterFactory<T>, IWriterFactory
        where T : IStreamWriter
    {
        private readonly NonfiscalReceiptPrintContext printContext;

        public DocumentRenderer(PrintSession<NonfiscalReceiptPrintContext, T> session)
            : base(session?.Builder)
        {
            if (session == null)
            {
                throw new ArgumentNullException(StringTable.GetString74());
            }

            printContext = session.Context;
        }

        public T CreateWriter()
        {
            IDocumentPrinter<T> builder = GetPrinter();

            builder.PrepareDocument();
            // Identity is optional here, while PrintIdentity itself throws on null.
            if (printContext.Identity != null)
            {
                PrintIdentity(printContext.Identity);
            }

            ReceiptTextRenderer.Render(printContext.Text, builder, PrintFontStyles.None);
            builder.FinishDocument();
            return builder.BeginDocument();
        }

        IStreamWriter IWriterFactory.CreateWriter() => CreateWriter();
    }
}
