/*
 * Sends a receipt by SMTP as an email attachment. The public PrintReceiptAsync asks the injected
 * factory for a ReceiptFileContext, and the private overload does the rest: it connects a MailKit
 * client, opens and locks the file, builds a multipart/mixed message with an HTML body and the
 * file attached, sends it and disposes the client. The file is deleted after the send. Subject and
 * body come from the per-call options first and the settings second, while the sender and the
 * connection come only from settings. Apart from receipt printing and a fixed Ok status, the
 * IPrinter operations throw NotSupportedException.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using App.Receipts.Printing;
using MailKit.Net.Smtp;
using MimeKit;
using MimeKit.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Infrastructure.Printing.Printers.Email
{
    public sealed class EmailPrinter : IPrinter
    {
        /// <summary>
        /// Holds the connection, sender, default subject and body, and credentials; these are read
        /// on every send and never changed here.
        /// </summary>
        private readonly EmailPrinterSettings settings;
        private readonly IReceiptFileContextFactory receiptFileFactory;

        public EmailPrinter(EmailPrinterSettings settings, IReceiptFileContextFactory receiptFileFactory)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.receiptFileFactory = receiptFileFactory ?? throw new ArgumentNullException(nameof(receiptFileFactory));
        }

        #region Implementation of IPrinter

        public async Task PrintReceiptAsync(ReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            // Turns the generic options into the recipient, subject and body overrides that the
            // private overload reads.
            var emailPrintingOptions = EmailPrintingOptions.CreateFrom(options);

            var context = receiptFileFactory.Create(printContext, options);
            await PrintReceiptAsync(context, emailPrintingOptions, cancellationToken).ConfigureAwait(false);

            // Runs only after the send completes; if sending throws, the exception propagates and
            // this removal is skipped.
            context.TryRemoveFile();
        }

        public Task<PrinterStatus> GetStatusAsync(CancellationToken cancellationToken)
        {
            // Reports Ok without contacting the SMTP server, so connection problems only surface
            // when a receipt is sent.
            return Task.FromResult(PrinterStatus.Ok);
        }

        public Task OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("open cash drawer not supported for email printer");
        }

        public Task PrintReceiptCopyAsync(ReceiptCopyPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task PrintRequestsAsync(RequestsPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task PrintTextAsync(NonfiscalReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        #endregion

        private async Task PrintReceiptAsync(ReceiptFileContext contentContext, EmailPrintingOptions options, CancellationToken cancellationToken)
        {
            if (contentContext == null)
            {
                throw new ArgumentNullException(nameof(contentContext));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The context holds a System.Net.Mime content type, and the mapper turns it into the
            // content type passed to the MimePart below.
            var contentType = ContentTypeMapper.ToMimeContentType(contentContext.ContentType);
            // Only the bare name goes with the attachment, so a path such as out/r1.pdf is
            // attached as r1.pdf.
            var fileName = Path.GetFileName(contentContext.FileName);

            // The client is connected, and authenticated when configured, before the file is
            // opened; the finally block disposes it whether the send succeeds or fails.
            var smtp = await CreateSmtpClientAsync(cancellationToken);
            try
            {
                // The stream and lock stay open across SendAsync because the attachment's
                // MimeContent reads from the stream while the message is written out.
                using (var stream = contentContext.CreateFileStream())
                using (FileStreamLockExtensions.LockEntireFile(stream))
                {
                    // Example: a null options.Body with settings.Body set to <p>Hi</p> gives that
                    // HTML; if both are null, the body is empty.
                    var textPart = new TextPart(TextFormat.Html)
                    {
                        Text = options.Body ?? settings.Body ?? string.Empty,
                    };

                    var fileContent = new MimePart(contentType)
                    {
                        Content = new MimeContent(stream, ContentEncoding.Default),
                    };

                    fileContent.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
                    fileContent.ContentTransferEncoding = ContentEncoding.Default;
                    fileContent.FileName = fileName;

                    var body = new Multipart("mixed");
                    body.Add(textPart);
                    body.Add(fileContent);

                    var email = new MimeMessage()
                    {
                        Body = body,
                        Subject = options.Subject ?? settings.Subject ?? string.Empty,
                    };

                    var from = new MailboxAddress(settings.DisplayName, settings.AddressFrom);
                    email.From.Add(from);

                    // The recipient comes only from the per-call options, and settings give no
                    // fallback address.
                    var to = new MailboxAddress(options.To);
                    email.To.Add(to);

                    // On cancellation the client is still disposed by the finally block, and the
                    // public method skips removing the file.
                    await smtp.SendAsync(email, cancellationToken).ConfigureAwait(false);
                }
            }
            finally
            {
                smtp?.Dispose();
            }
        }

        private async Task<SmtpClient> CreateSmtpClientAsync(CancellationToken token)
        {
            // Full asks for delivery status notifications that carry the whole message, when the
            // server supports them.
            var client = new SmtpClient()
            {
                Timeout = settings.Timeout,
                DeliveryStatusNotificationType = DeliveryStatusNotificationType.Full,
            };

            // Set before ConnectAsync because the TLS handshake during connection uses it.
            client.CheckCertificateRevocation = settings.CheckCertificateRevocation;
            await client
                .ConnectAsync(settings.Host, settings.Port, settings.EnableSsl, token)
                .ConfigureAwait(false);

            // The credentials are read only when Authenticate is set.
            if (settings.Authenticate)
            {
                var user = settings.Credentials.UserName;
                var password = settings.Credentials.Password;
                var credential = new NetworkCredential(user, password);
                await client.AuthenticateAsync(credential).ConfigureAwait(false);
            }

            // Returned connected; the caller owns it and must dispose it.
            return client;
        }
    }
}
