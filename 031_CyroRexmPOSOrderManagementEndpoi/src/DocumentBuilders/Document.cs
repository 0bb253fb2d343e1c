/*
 * Holds a finished document as a stream plus a name and a copy count, and replays that stream into
 * a target stream once per copy.
 */
using System;
using System.IO;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal sealed class Document : IDocument
    {
        private readonly Stream content;
        private readonly int copiesCount;

        public Document(Stream content, string name, int copiesCount)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException(@"Document name must not be empty.", nameof(name));

            this.content = content ?? throw new ArgumentNullException(nameof(content));
            Name = name;

            if (copiesCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(copiesCount), "Copies count must be set at least to 1.");
            }

            this.copiesCount = copiesCount;
        }

        public string Name { get; }

        public void SaveTo(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            if (!stream.CanWrite)
            {
                throw new ArgumentException(@"Provided stream does not support writing.", nameof(stream));
            }

            for (var i = 0; i < copiesCount; i++)
            {
                // Rewinding before each pass is required because CopyTo leaves the content at its
                // end, and without it every copy after the first would be empty; with copiesCount
                // 3, the same bytes are written three times back to back.
                content.Position = 0;
                content.CopyTo(stream, (int)content.Length);
            }
        }
    }
}
