using System;
using App.Resources;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;

namespace EscPosRendering
{
    internal class ReceiptTextRenderer
    {
        public static void Render(ReceiptText receiptText, IReceiptPrinter printer, PrintFontStyles options = default)
        {
            if (receiptText == (ReceiptText)null || string.IsNullOrEmpty((string)receiptText))
                throw new ArgumentNullException(StringTable.GetString54());
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString2());

            var text = (string)receiptText;
            var length = text.Length - 1;

            var start = 0;

            while (start <= length)
            {
                var token_start_index = text.IndexOf('\u001A', start);
                if (token_start_index == -1)
                    break;

                if (start != token_start_index)
                {
                    var section = text.Substring(start, token_start_index - start);

                    printer.WriteWrapped(section);
                }

                var token_end_index = text.IndexOf('\u001A', token_start_index + 1);
                // An opening delimiter with no closing one ends the scan. Everything from that
                // delimiter onward is printed as plain text.
                if (token_end_index == -1)
                {
                    start = token_start_index;
                    break;
                }

                var token_length = token_end_index - token_start_index + 1;
                // The substring includes both delimiters. Text that fails to parse as a Token is
                // dropped silently, and scanning resumes after the closing delimiter.
                if (Token.TryParse(text.Substring(token_start_index, token_length), out Token token))
                    Render(token, printer, options);
                start = token_end_index + 1;
            }

            // Prints any trailing text after the last token. For example, "ab", a token, then "cd"
            // prints "ab", the token, then "cd". Text with no delimiter at all is printed whole.
            if (start <= length)
                printer.WriteWrapped(start == 0 ? text : text.Substring(start));
        }

        private static void Render(Token token, IReceiptPrinter printer, PrintFontStyles options)
        {
            if (token == null)
                throw new ArgumentNullException(StringTable.GetString64());
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString2());

            // Dispatches on token type. Page breaks flush the printer and barcodes become blocks.
            // QR codes go through WriteDocument, non-empty text is wrapped with its own format,
            // and logos print from their address. Any other token type does nothing.
            if (token is PageBreakToken)
            {
                if (options.HasFlag(PrintFontStyles.RemovePageBreak))
                    return;

                printer.Flush();

                return;
            }

            if (token is BarcodeToken barcodeToken)
            {
                if (TokenConverter.TryConvert(barcodeToken, out BarcodeData barcode))
                    printer.WriteBlock(barcode);

                return;
            }

            if (token is QrCodeToken qrCodeToken)
            {
                if (options.HasFlag(PrintFontStyles.RemoveQrCode))
                    return;

                if (TokenConverter.TryConvert(qrCodeToken, out NonEmptyText qrCode))
                    printer.WriteDocument(qrCode);

                return;
            }

            if (token is TextToken textToken)
            {
                var text = textToken.Content;

                if (string.IsNullOrEmpty(text) == false)
                    printer.WriteWrapped(text, textToken.Format, textToken.Alignment);

                return;
            }

            if (token is LogoToken logoToken)
            {
                printer.PrintLogo(logoToken.Address, logoToken.Size, logoToken.Alignment);
            }
        }
    }
}
