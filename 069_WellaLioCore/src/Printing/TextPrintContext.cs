/*
 * Carries receipt text for printing, with an optional cash register code and optional nonfiscal
 * content flags. The constructors chain down to the one-argument form, which is the only one that
 * rejects a null text.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Printing
{
    public sealed class TextPrintContext
    {
        public TextPrintContext(ReceiptText text, ORPCode cashRegisterCode) : this(text)
        {
            CashRegisterCode = cashRegisterCode;
        }

        public TextPrintContext(ReceiptText text, NonfiscalReceiptContentFlags contentFlags, ORPCode cashRegisterCode) : this(text, cashRegisterCode)
        {
            // When a shorter constructor is used, ContentFlags keeps the enum's default value.
            ContentFlags = contentFlags;
        }

        public TextPrintContext(ReceiptText text)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public ReceiptText Text { get; }
        public ORPCode CashRegisterCode { get; }
        public NonfiscalReceiptContentFlags ContentFlags { get; }
    }
}
