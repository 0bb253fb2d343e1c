/*
 * Prints free text as a non-fiscal document. The body is the given text as one line, framed by the
 * base class's printer reset and its feed-and-cut footer.
 */
using System;
using System.Collections.Generic;
using CyroRex.ByteArray;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class NonFiscalDocument : Document
    {
        private readonly string text;

        private const string DocumentName = "Nonfiscal record";

        public NonFiscalDocument(string text)
        {
            // Empty text is rejected with ArgumentNullException, just as null is.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException(nameof(text));
            }

            this.text = text;
        }

        public override string Name => DocumentName;

        protected override IEnumerable<byte> GetBody() => new ByteCollection(Document.Encoding)
            .AddLine(text)
            .GetBytes();
    }
}
