/*
 * Ties a receipt print context to a file on disk and its content type, all validated on
 * construction. It gives read access to that file and a best-effort way to delete it.
 */
using WellaLio.Core.Printing;
using System;
using System.IO;
using System.Net.Mime;

namespace WellaLio.Infrastructure.Printing.Printers.Email
{
    public class ReceiptFileContext
    {
        private readonly string fileName;
        private readonly ReceiptPrintContext receiptPrintContext;
        private readonly ContentType contentType;

        /// <summary>
        /// The string form is parsed into a ContentType, so a malformed value such as "pdf" throws
        /// here.
        /// </summary>
        public ReceiptFileContext(ReceiptPrintContext receiptPrintContext, string fileName, string contentType)
            : this(receiptPrintContext, fileName, new ContentType(contentType))
        {
        }

        public ReceiptFileContext(ReceiptPrintContext receiptPrintContext, string fileName, ContentType contentType)
        {
            this.receiptPrintContext = receiptPrintContext ?? throw new ArgumentNullException(nameof(receiptPrintContext));
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException(Properties.Resources.ReceiptFileContext_FileNameCannotBeEmpty, nameof(fileName));
            this.fileName = fileName;
            this.contentType = contentType ?? throw new ArgumentNullException(nameof(contentType));
        }

        public ReceiptPrintContext ReceiptPrintContext => this.receiptPrintContext;

        public ContentType ContentType => this.contentType;

        public string FileName => this.fileName;

        public FileStream CreateFileStream()
        {
            // The file must already exist, and FileShare.None keeps other openers out until the
            // stream is disposed.
            return new FileStream(this.FileName, FileMode.Open, FileAccess.Read, FileShare.None);
        }

        public void TryRemoveFile()
        {
            // Any failure, such as the file being in use, is ignored so cleanup never fails the
            // caller.
            try
            {
                File.Delete(this.FileName);
            }
            catch (Exception)
            {
            }
        }
    }
}
