/*
 * Bundles a nonfiscal receipt's text with an optional identity for printing. The text is required,
 * while a missing identity simply stays null.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Printing
{
    public sealed class NonfiscalReceiptPrintContext
    {
        public NonfiscalReceiptPrintContext(ReceiptText text, Identity identity = null)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Identity = identity;
        }

        public ReceiptText Text { get; }
        public Identity Identity { get; }
    }
}
