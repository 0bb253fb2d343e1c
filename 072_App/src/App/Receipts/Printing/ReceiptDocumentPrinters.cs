using System;
using System.Collections.Generic;

using App.Text;
using EscPosRendering;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    // The receipt documents that ReceiptPrinterBase's factories name, one for each layout of the text printers
    // (StandardReceiptPrinter, CreditReceiptPrinter, InvoiceReferenceReceiptPrinter, DecoratedReceiptPrinter and
    // their copies): the same type checks, captions and left-out sections.

    /// <summary>
    /// CashRegister and Paragon receipts: the full layout of the base.
    /// </summary>
    internal class SalePrinter<T> : ReceiptPrinterBase<T> where T : IStreamWriter
    {
        public SalePrinter(PrintSession<ReceiptPrintContext, T> session)
            : base(session)
        {
            ReceiptType type = session.Context.Request.Data.ReceiptType;
            if (type != ReceiptType.CashRegister && type != ReceiptType.Paragon)
            {
                throw new ArgumentException(StringTable.GetString181(), StringTable.GetString74());
            }
        }
    }

    /// <summary>
    /// Copy of a CashRegister or Paragon receipt: a copy header, and no barcode, receipt identifier or OKP.
    /// </summary>
    internal sealed class SaleCopyPrinter<T> : SalePrinter<T> where T : IStreamWriter
    {
        public SaleCopyPrinter(PrintSession<ReceiptCopyPrintContext, T> session)
            : base(ReceiptContextExtensions.ToPrintContext(session))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            GetPrinter().WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintIdBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintReceiptIdentifier(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintOkp(OKP okp)
        {
            // NOTE Intentionally empty
        }
    }

    /// <summary>
    /// Deposit receipts only; the title is fixed to the deposit caption.
    /// </summary>
    internal class DepositPrinter<T> : ReceiptTextGenerator<T> where T : IStreamWriter
    {
        private readonly string title;

        public DepositPrinter(PrintSession<ReceiptPrintContext, T> session)
            : base(session)
        {
            if (session.Context.Request.Data.ReceiptType != ReceiptType.Deposit)
            {
                throw new ArgumentException(StringTable.GetString189(), StringTable.GetString74());
            }

            title = StringTable.GetString163();
        }

        protected override string GetTitle() => title;
    }

    /// <summary>
    /// Copy of a deposit receipt: a copy header, and no receipt identifier or OKP.
    /// </summary>
    internal sealed class DepositCopyPrinter<T> : DepositPrinter<T> where T : IStreamWriter
    {
        public DepositCopyPrinter(PrintSession<ReceiptCopyPrintContext, T> session)
            : base(ReceiptContextExtensions.ToPrintContext(session))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            GetPrinter().WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintReceiptIdentifier(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintOkp(OKP okp)
        {
            // NOTE Intentionally empty
        }
    }

    /// <summary>
    /// Invoice and InvoiceParagon receipts: no items or tax summary; the invoice number precedes the total.
    /// </summary>
    internal class ReturnPrinter<T> : ReceiptPrinterBase<T> where T : IStreamWriter
    {
        public ReturnPrinter(PrintSession<ReceiptPrintContext, T> session)
            : base(session)
        {
            ReceiptType type = session.Context.Request.Data.ReceiptType;
            if (type != ReceiptType.Invoice && type != ReceiptType.InvoiceParagon)
            {
                throw new ArgumentException(StringTable.GetString185(), StringTable.GetString74());
            }
        }

        protected override void PrintItems(IReadOnlyList<ReceiptItem> items, bool taxPayer)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintTotal(Amount amount)
        {
            InvoiceNumber number = GetContext().Request.Data.InvoiceNumber;

            IDocumentPrinter<T> builder = GetPrinter();
            // The separator line goes before the invoice-number line; the total then follows.
            builder.Initialize();
            builder.WriteWrapped(string.Format(StringTable.GetString186(), number));

            base.PrintTotal(amount);
        }

        protected override void PrintVatSummary(IReadOnlyList<ReceiptItem> items, VatRatesTaxSummary summary)
        {
            // NOTE Intentionally empty
        }
    }

    /// <summary>
    /// Copy of an invoice receipt: a copy header, and no barcode, receipt identifier or OKP.
    /// </summary>
    internal sealed class ReturnCopyPrinter<T> : ReturnPrinter<T> where T : IStreamWriter
    {
        public ReturnCopyPrinter(PrintSession<ReceiptCopyPrintContext, T> session)
            : base(ReceiptContextExtensions.ToPrintContext(session))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            GetPrinter().WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintIdBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintReceiptIdentifier(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintOkp(OKP okp)
        {
            // NOTE Intentionally empty
        }
    }

    /// <summary>
    /// Invalid receipts: written through a printer that repeats its label every two lines, and without a barcode.
    /// </summary>
    internal class TrainingPrinter<T> : ReceiptPrinterBase<T> where T : IStreamWriter
    {
        public TrainingPrinter(PrintSession<ReceiptPrintContext, T> session)
            : base(Decorate(session))
        {
            if (session.Context.Request.Data.ReceiptType != ReceiptType.Invalid)
            {
                throw new ArgumentException(StringTable.GetString183(), StringTable.GetString74());
            }
        }

        private static PrintSession<ReceiptPrintContext, T> Decorate(PrintSession<ReceiptPrintContext, T> session)
        {
            IDocumentPrinter<T> builder = session.Builder;
            var label = new NumberedLabel(2, StringTable.GetString184());
            // Keeps the inner printer's line width so the wrapper's layout matches it.
            return new PrintSession<ReceiptPrintContext, T>(session.Context, session.Settings, new ChunkedPrinter<T>(builder, builder.CharactersPerLine, label));
        }

        protected override void PrintIdBarcode(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }
    }

    /// <summary>
    /// Copy of an invalid receipt: a copy header, and no receipt identifier or OKP.
    /// </summary>
    internal sealed class TrainingCopyPrinter<T> : TrainingPrinter<T> where T : IStreamWriter
    {
        public TrainingCopyPrinter(PrintSession<ReceiptCopyPrintContext, T> session)
            : base(ReceiptContextExtensions.ToPrintContext(session))
        {
        }

        protected override void PrintHeader(ReceiptPrintContext context)
        {
            GetPrinter().WriteLine(StringTable.GetString188(), null, TextAlignment.Center);
        }

        protected override void PrintReceiptIdentifier(ReceiptPrintContext context)
        {
            // NOTE Intentionally empty
        }

        protected override void PrintOkp(OKP okp)
        {
            // NOTE Intentionally empty
        }
    }
}
