/*
 * Carries what is needed to send a receipt that has been rendered to a file: the originating print
 * context, the file path and its MIME content type, plus helpers to open the file for reading and
 * to delete it afterwards.
 */
using System;
using System.IO;
using System.Net.Mime;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Infrastructure.Printing.Printers.Email
{
    public class ReceiptFileContext
    {
        private readonly string fileName;
        private readonly ReceiptPrintContext receiptPrintContext;
        private readonly ContentType contentType;

        /// <summary>
        /// Parses the MIME string with System.Net.Mime.ContentType, which throws on a malformed
        /// value before the main constructor runs.
        /// </summary>
        public ReceiptFileContext(ReceiptPrintContext receiptPrintContext, string fileName, string contentType)
            : this(receiptPrintContext, fileName, new ContentType(contentType))
        {
        }

        public string FileName => fileName;

        public ReceiptFileContext(ReceiptPrintContext receiptPrintContext, string fileName, ContentType contentType)
        {
            this.receiptPrintContext = receiptPrintContext ?? throw new ArgumentNullException(nameof(receiptPrintContext));
            // A null or empty path is rejected here; whether the file exists is only found out
            // when it is opened.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("File name cannot be empty.", nameof(fileName));
            }

            this.fileName = fileName;
            this.contentType = contentType ?? throw new ArgumentNullException(nameof(contentType));
        }

        public ReceiptPrintContext ReceiptPrintContext => receiptPrintContext;

        public ContentType ContentType => contentType;

        public FileStream CreateFileStream()
        {
            // Opens the existing file read-only. FileShare.Read lets other readers in but keeps
            // writers out, and each call returns a new stream that the caller must dispose.
            return new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void TryRemoveFile()
        {
            // Any failure, such as the file still being open elsewhere, is swallowed, so the file
            // may stay on disk.
            try
            {
                File.Delete(FileName);
            }
            catch (Exception)
            {
            }
        }
    }
}
