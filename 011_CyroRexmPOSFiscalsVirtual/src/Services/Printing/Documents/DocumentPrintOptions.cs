/*
 * Holds receipt print settings read from fiscal settings. Create validates the header and footer
 * texts and copies the boolean flags. If either text holds characters that ReceiptText rejects,
 * Create throws InvalidOperationException with a message for the operator. DeepClone produces a
 * copy that is independent of the original.
 */
using System;
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Primitives;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal sealed class DocumentPrintOptions : IDeepCloneable<DocumentPrintOptions>, IDeepCloneable
    {
        public ReceiptText Header { get; set; }

        public ReceiptText Footer { get; set; }

        public bool PrintVatSummary { get; set; }

        public bool PrintTicketCopy { get; set; }
        
        public bool IsFooterDoubleHeightAndWithEnabled { get; set; }

        internal static DocumentPrintOptions Create(FiscalSettings fiscalSettings)
        {
            if (fiscalSettings == null)
            {
                throw new ArgumentNullException("fiscalSettings");
            }

            var printOptions = new DocumentPrintOptions();

            var header = fiscalSettings.GetAsOrDefault<string>("Header");
            // Validation runs only when the setting is present. A missing header skips the check
            // and reaches the cast as null.
            if (header != null && !ReceiptText.IsValid(header))
            {
                throw new InvalidOperationException(
                    "Textová hlavička dokladu obsahuje nepovolené znaky. Skontrolujte nastavenia fiskálnej tlačiarne.");
            }

            printOptions.Header = (ReceiptText)header;

            var footer = fiscalSettings.GetAsOrDefault<string>("Footer");
            if (footer != null && !ReceiptText.IsValid(footer))
            {
                throw new InvalidOperationException(
                    "Textová päta dokladu obsahuje nepovolené znaky. Skontrolujte nastavenia fiskálnej tlačiarne.");
            }

            printOptions.Footer  = (ReceiptText)footer;
            printOptions.PrintVatSummary = fiscalSettings.GetAsOrDefault<bool>("PrintVatSummary");
            printOptions.PrintTicketCopy = fiscalSettings.GetAsOrDefault<bool>("PrintTicketCopy");

            // Unlike the other flags, this one is assigned only when TryGetAs succeeds. Otherwise
            // the property keeps false, the value a new instance starts with.
            if (fiscalSettings.TryGetAs<bool>("IsFooterDoubleHeightAndWithEnabled", out var doubleHeightAndWithEnabled))
            {
                printOptions.IsFooterDoubleHeightAndWithEnabled = doubleHeightAndWithEnabled;
            }

            return printOptions;
        }

        /// <summary>
        /// The header and footer are rebuilt from their string form into new ReceiptText instances,
        /// so the clone shares no ReceiptText object with the original. A null header or footer
        /// stays null.
        /// </summary>
        public DocumentPrintOptions DeepClone() => new DocumentPrintOptions
        {
            Header = this.Header != null ? new ReceiptText((string)this.Header) : null,
            Footer = this.Footer != null ? new ReceiptText((string)this.Footer) : null,
            PrintVatSummary = this.PrintVatSummary,
            PrintTicketCopy = this.PrintTicketCopy,
            IsFooterDoubleHeightAndWithEnabled = this.IsFooterDoubleHeightAndWithEnabled,
        };

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
