/*
 * Sends document bytes to a printer through the Windows spooler wrapper, either to a named printer
 * or to the default one. A spooler result other than success is turned into an exception.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Resources;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers
{
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.PrintSpooler;
    
    internal sealed class WinSpoolDriver : IPrinterDriver
    {
        private readonly string printerAddress;
        private readonly bool printToDefaultPrinter;
        /// <summary>
        /// The lock is static, so spooler calls from every instance in the process run one at a
        /// time.
        /// </summary>
        private static readonly object winSpoolAccessLock = new object();

        public WinSpoolDriver()
            : this(null)
        {
        }

        public WinSpoolDriver(string printerAddress)
        {
            this.printerAddress = printerAddress;
            // A null or whitespace address sends output to the default printer, as the
            // parameterless constructor does.
            this.printToDefaultPrinter = string.IsNullOrWhiteSpace(printerAddress);
        }

        public Task PrintAsync(IDocument document, CancellationToken cancellationToken)
        {
            return Task.Run(() => Print(document), cancellationToken);
        }

        public void Print(IDocument document)
        {
            if (document is null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // The document is serialized outside the lock, so the lock covers only the spooler
            // call.
            var data = document.ToArray();

            PrintResult result;
            lock (winSpoolAccessLock)
            {
                result = printToDefaultPrinter
                       ? WinSpool.PrintToDefaultPrinter(document.Name, data)
                       : WinSpool.Print(printerAddress, document.Name, data);
            }

            if (result != PrintResult.Success)
            {
                // The message carries the document name, the printer address (null for the default
                // printer) and the result name.
                var message = Messages.DocumentPrintErrorFormat.FormatWith(document.Name, printerAddress, result.ToString());
                throw new InvalidOperationException(message);
            }
        }
    }
}
