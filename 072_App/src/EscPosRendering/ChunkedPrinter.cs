/*
 * Wraps another document printer and splits long text into chunks that fit the line width. Every
 * label.Number printed lines, it inserts a centred label line. Each text chunk, each CutPaper call
 * and the Initialize call count as one line. All other members pass straight through to the
 * wrapped printer and are not counted.
 */
using System;

namespace EscPosRendering
{
    using App.Resources;
    using WellaLio.Core.Printing;
    using WellaLio.Core.Printing.Models;

    internal sealed class ChunkedPrinter<T> : IDocumentPrinter<T>, IReceiptPrinter, IDisposable where T : IStreamWriter
    {
        private readonly IDocumentPrinter<T>                     _printer;

        private readonly NumberedLabel                           _label;
        private readonly int                                     _lineWidth;

        /// <summary>
        /// Lines left until the next label. It starts at label.Number and is reset to that value
        /// after each label is written.
        /// </summary>
        private uint                                             _remainingLines;

        public ChunkedPrinter(IDocumentPrinter<T> printer, uint lineWidth, NumberedLabel label)
        {
            _printer = printer ?? throw new ArgumentNullException(StringTable.GetString2());
            _label = label ?? throw new ArgumentNullException(StringTable.GetString137());
            if (lineWidth == 0)
                throw new ArgumentException(StringTable.GetString138(), StringTable.GetString7());

            _lineWidth = (int) lineWidth;

            _remainingLines = label.Number;
        }

        public IFormatProvider FormatProvider => _printer.FormatProvider;

        public uint CharactersPerLine => _printer.CharactersPerLine;

        public void PrepareDocument() => _printer.PrepareDocument();

        public void FinishDocument() => _printer.FinishDocument();

        public void WriteDocument(NonEmptyText text) => _printer.WriteDocument(text);

        public void WriteBlock(BarcodeData barcode) => _printer.WriteBlock(barcode);

        public void PrintLogo(int address, LogoSize size = LogoSize.Normal, TextAlignment alignment = TextAlignment.Center) => _printer.PrintLogo(address, size, alignment);

        public void Flush() => _printer.Flush();

        public T BeginDocument() => _printer.BeginDocument();

        public void WriteText(string text, TextFormats? format = default, TextAlignment? alignment = default)
        {
            if (text == null)
                throw new ArgumentNullException(StringTable.GetString54());

            var length      = text.Length;
            // Double-width text holds half as many characters, with at least one. For example, a
            // line width of 10 gives chunks of 5, so a 12-character string is written as chunks of
            // 5, 5 and 2, counting as three lines.
            var limit = format.HasValue && format.Value.IsDoubleWidth()  ? Math.Max(_lineWidth / 2, 1) : _lineWidth;

            for (var index = 0; index < length;)
            {
                var line_content = text.Substring(index, Math.Min(length - index, limit));

                _printer.WriteText(line_content, format, alignment);

                OnLinePrinted();

                index += line_content.Length;
            }
        }

        public void CutPaper()
        {
            _printer.CutPaper();

            OnLinePrinted();
        }

        /// <summary>
        /// The label is written straight to the wrapped printer and not through WriteText, so the
        /// label itself never counts as a line or triggers another label.
        /// </summary>
        private void OnLinePrinted()
        {
            var label = _label;

            _remainingLines--;

            if (_remainingLines == 0)
            {
                _printer.WriteText(label.Label, null, TextAlignment.Center);
                _remainingLines = label.Number;
            }
        }

        public void Initialize()
        {
            _printer.Initialize();

            OnLinePrinted();
        }

        /// <summary>
        /// Disposing does nothing and leaves the wrapped printer undisposed.
        /// </summary>
        void IDisposable.Dispose() { }

        IStreamWriter IReceiptPrinter.BeginDocument() => BeginDocument();
    }
}
