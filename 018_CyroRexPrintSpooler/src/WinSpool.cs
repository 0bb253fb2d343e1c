/*
 * Sends a byte buffer, or text encoded with a caller-supplied Encoding, to a Windows print queue
 * as one RAW document of one page, using the WinSpoolDriver wrappers. The text and server/printer
 * overloads only convert their inputs and then hand off, so every Print overload ends in the
 * byte-array Print that takes an address. That method opens the printer, starts a document and a
 * page, writes, then ends the page, ends the document and closes the printer, in that order. It
 * reports the outcome as a PrintResult instead of throwing. Test only opens and closes the
 * printer.
 */
using System;
using System.Text;

namespace CyroRex.PrintSpooler
{
    public static class WinSpool
    {
        /// <summary>
        /// Encoding.GetBytes throws when text is null, so the text overloads reject null text
        /// before any spooler call.
        /// </summary>
        public static PrintResult Print(string serverName, string printerName, string documentName,
            string text, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException(nameof(encoding));
            }

            var bytesToWrite = encoding.GetBytes(text);

            return Print(serverName, printerName, documentName, bytesToWrite);
        }

        public static PrintResult Print(string serverName, string printerName, string documentName,
            byte[] bytesToWrite)
        {
            // An empty name also throws ArgumentNullException, not ArgumentException; a
            // whitespace-only name passes this check.
            if (string.IsNullOrEmpty(serverName))
            {
                throw new ArgumentNullException(nameof(serverName));
            }

            if (string.IsNullOrEmpty(printerName))
            {
                throw new ArgumentNullException(nameof(printerName));
            }

            // Create a printer name that represents the address of the printer
            // that you want to connect to and send raw data to. 
            //
            // In this case, the printer's address is the server name and the printer name.
            string printerAddress = "\\\\" + serverName + "\\" + printerName;

            // For example, serverName "srv" and printerName "HP" give the address \\srv\HP.
            return Print(printerAddress, documentName, bytesToWrite);
        }

        public static PrintResult Print(string printerAddress, string documentName,
            string text, Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException(nameof(encoding));
            }

            var bytesToWrite = encoding.GetBytes(text);

            return Print(printerAddress, documentName, bytesToWrite);
        }

        /// <summary>
        /// A null address is passed through unchanged; the ?. before Trim in the byte-array Print
        /// keeps a null address from throwing there.
        /// </summary>
        public static PrintResult PrintToDefaultPrinter(string documentName, string text, Encoding encoding)
        {
            return Print(null, documentName, text, encoding);
        }

        public static PrintResult PrintToDefaultPrinter(string documentName, byte[] bytesToWrite)
        {
            return Print(null, documentName, bytesToWrite);
        }

        public static PrintResult Print(string printerAddress, string documentName,
            byte[] bytesToWrite)
        {
            // These checks run before the printer is opened, so an exception here never leaves a
            // spooler handle open.
            if (bytesToWrite == null)
            {
                throw new ArgumentNullException(nameof(bytesToWrite));
            }

            if (bytesToWrite.Length == 0)
            {
                throw new ArgumentException("No bytes to write.", nameof(bytesToWrite));
            }

            if (string.IsNullOrWhiteSpace(documentName))
            {
                throw new ArgumentException("'documentName' cannot be null or whitespace", nameof(documentName));
            }

            IntPtr printerHandle;
            int bytesWrittenCount = 0;

            // Level-1 document info that sends the bytes as RAW data to the queue, not to a file.
            var documentInfo = new DocumentInfo
            {
                pDataType = "RAW",
                pDocName = documentName,
                pOutputFile = null
            };

            // Open the printer.            
            if (!WinSpoolDriver.TryOpenPrinter(printerAddress?.Trim(), out printerHandle))
            {
                return PrintResult.PrinterNotOpened;
            }

            // Start a document.
            if (!WinSpoolDriver.TryStartDocPrinter(printerHandle, ref documentInfo))
            {
                // Only the printer handle is open at this point, so it is closed. The close result
                // is ignored so that the document failure is the one reported.
                WinSpoolDriver.TryClosePrinter(printerHandle);
                return PrintResult.DocumentNotOpened;
            }

            // Start a page.
            if (!WinSpoolDriver.TryStartDocumentPage(printerHandle))
            {
                // The document was started, so it is ended before the printer is closed. Both
                // results are ignored.
                WinSpoolDriver.TryEndDocument(printerHandle);
                WinSpoolDriver.TryClosePrinter(printerHandle);
                return PrintResult.DocumentPageNotOpened;
            }

            // Null means no step has failed yet. Each later step still runs so that the page, the
            // document and the handle are always released.
            PrintResult? printResult = null;

            // Send bytes to printer.
            if (!WinSpoolDriver.TryWriteDocumentPage(printerHandle, bytesToWrite, ref bytesWrittenCount))
            {
                printResult = PrintResult.DocumentPageWriteError;
            }

            // This also runs after a failed write. For example, with 100 bytes and 60 written, a
            // length mismatch replaces DocumentPageWriteError with DocumentPageWriteLengthError.
            if (bytesToWrite.Length != bytesWrittenCount)
            {
                printResult = PrintResult.DocumentPageWriteLengthError;
            }

            // End a page.
            if (!WinSpoolDriver.TryEndPagePrinter(printerHandle))
            {
                // The ?? operator keeps any failure recorded earlier, so the first recorded
                // problem is the one reported.
                printResult = printResult ?? PrintResult.DocumentPageNotClosed;
            }

            // End a document.
            if (!WinSpoolDriver.TryEndDocument(printerHandle))
            {
                printResult = printResult ?? PrintResult.DocumentNotClosed;
            }

            // Close the printer.
            if (!WinSpoolDriver.TryClosePrinter(printerHandle))
            {
                printResult = printResult ?? PrintResult.PrinterNotClosed;
            }

            // Null here means every step succeeded.
            return printResult ?? PrintResult.Success;
        }

        /// <summary>
        /// Tests communication to printer
        /// </summary>
        /// <param name="printerAddress">Example: "\\\\servername\\HP-LaserJet"</param>
        /// <returns>Success if the printer could be opened and closed, otherwise the step that failed.</returns>
        public static PrintResult Test(string printerAddress)
        {
            // Open the printer.
            if (!WinSpoolDriver.TryOpenPrinter(printerAddress?.Trim(), out var printerHandle))
            {
                // If the open fails there is no handle, so nothing needs to be closed.
                return PrintResult.PrinterNotOpened;
            }

            // Close the printer.            
            if (!WinSpoolDriver.TryClosePrinter(printerHandle))
            {
                return PrintResult.PrinterNotClosed;
            }

            return PrintResult.Success;
        }
    }
}
