/*
 * Collects a printable document as raw bytes in an in-memory stream and wraps it as a Document on
 * Build. Subclasses supply the start, end, page break and formatting commands, while the text and
 * line methods here write encoded text followed by CR LF. Build passes the live stream rather than
 * a copy, so anything added after Build also ends up in the returned document.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal abstract class DocumentBuilderBase : IDocumentBuilder
    {
        private readonly Stream stream;

        public DocumentBuilderBase(DocumentBuilderOptions options)
        {
            stream = new MemoryStream();
            Options = options ?? throw new ArgumentNullException(nameof(options));
            // The encoding is resolved once here, so a later change to the EncodingName setting
            // does not affect this builder.
            Encoding = options.Encoding;
            FormatProvider = CultureInfo.CurrentCulture;
        }

        public DocumentBuilderOptions Options { get; }

        protected Encoding Encoding { get; }

        public IFormatProvider FormatProvider { get; }

        public uint CharactersPerLine
        {
            get { return Options.CharactersPerLine; }
        }

        public IDocument Build(string documentName)
        {
            var copiesCount = Options.CopiesCount;

            return new Document(stream, documentName, copiesCount);
        }

        public abstract void BeginDocument();

        public abstract void EndDocument();

        public void AddLine()
        {
            // Line ends are written as raw bytes 13 and 10, whatever the text encoding.
            stream.WriteByte(13);
            stream.WriteByte(10);
        }

        public void AddText(string text, TextFormat? format = null, TextAlignment? alignment = null)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // The format is applied before the text and cleared after the line end, so each
            // AddText is one self-contained line and styles do not carry into the next.
            ApplyFormat(format, alignment);
            AddBytes(Encoding.GetBytes(text));
            AddLine();
            ClearFormat(format, alignment);
        }

        public void AddSeparator()
        {
            // One dash per column, so 42 characters per line gives 42 dashes.
            var separator = new string('-', (int)Options.CharactersPerLine);

            AddText(separator);
        }

        public abstract void AddPageBreak();

        protected abstract void ApplyFormat(TextFormat? textFormat, TextAlignment? textAlignment);

        protected abstract void ClearFormat(TextFormat? format, TextAlignment? alignment);

        protected void AddBytes(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException(nameof(bytes));

            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
