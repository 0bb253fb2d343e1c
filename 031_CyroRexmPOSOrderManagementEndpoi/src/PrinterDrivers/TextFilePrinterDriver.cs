/*
 * Appends each document's bytes to one file, which makes the file a running log of every printed
 * document.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers
{
    internal sealed class TextFilePrinterDriver : IPrinterDriver
    {
        private readonly string filePath;
        private readonly object fileAccessLock = new object();

        public TextFilePrinterDriver(string filePath)
        {
            if(string.IsNullOrWhiteSpace(filePath))
            {
                // Null, empty and whitespace-only paths are rejected at construction rather than
                // at print time.
                throw new ArgumentException("Invalid file path.", nameof(filePath));
            }

            this.filePath = filePath;
        }

        public Task PrintAsync(IDocument document, CancellationToken cancellationToken)
        {
            // The token only stops a print that has not started yet; a running write is not
            // interrupted.
            return Task.Run(() => Print(document), cancellationToken);
        }

        public void Print(IDocument document)
        {
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // The lock is per instance, so two drivers pointing at the same path are not
            // serialized against each other.
            lock(fileAccessLock)
            {
                // Append creates a missing file and writes at its end, so documents accumulate one
                // after another.
                using(var stream = new FileStream(filePath, FileMode.Append))
                {
                     document.SaveTo(stream);
                }
            }
        }
    }
}
