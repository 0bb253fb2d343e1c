/*
 * Delivers a receipt by email instead of on paper: it asks the factory for a receipt file, sends
 * it as an attachment over SMTP, then deletes the file. CreateClientAsync connects and, if
 * configured, authenticates using the settings. SendAsync builds a mixed multipart message with an
 * HTML body and the file attached. Connection, authentication and send failures surface as
 * PrinterException, while cancellation passes through unchanged. Status always reports ready, and
 * drawer, copy, request and text printing throw NotSupportedException.
 */
using App.Resources;
using EscPosRendering;
using MailKit.Net.Smtp;
using MimeKit;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Printing;
using WellaLio.Infrastructure.Printing.Configuration;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure.Printing.Printers.Email
{
	public sealed class EmailPrinter : IPrinter
	{
		private readonly EmailPrinterSettings settings;
		private readonly IReceiptFileContextFactory receiptFileFactory;
		private readonly PrinterName name;

		public EmailPrinter(EmailPrinterSettings settings, IReceiptFileContextFactory receiptFileFactory)
		{
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.receiptFileFactory = receiptFileFactory ?? throw new ArgumentNullException(nameof(receiptFileFactory));
			this.name = PrinterName.Email;
		}

		public PrinterName Name => this.name;

		public async Task<PrintResult> PrintReceiptAsync(ReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
		{
			// Converts the general options into email options, such as recipient, subject and
			// body, before the file is created.
			var emailOptions = EmailPrintingOptions.CreateFrom(options);
			var receiptFileContext = this.receiptFileFactory.Create(printContext, options);

			await this.SendAsync(receiptFileContext, emailOptions, cancellationToken).ConfigureAwait(false);

			// Reached only when sending completes without an exception, and any deletion error is
			// ignored.
			receiptFileContext.TryRemoveFile();

			return new PrintResult(true);
		}

		/// <summary>
		/// No background error state is tracked, so there is nothing to rethrow.
		/// </summary>
		public Task ThrowOnErrorAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}

		public Task<PrinterStatus> GetStatusAsync(CancellationToken cancellationToken)
		{
			return Task.FromResult(PrinterStatus.Ready);
		}

		public Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
		{
			throw new NotSupportedException(StringTable.GetString40());
		}

		public Task<PrintResult> PrintReceiptCopyAsync(ReceiptCopyPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
		{
			throw new NotSupportedException(StringTable.GetString41());
		}

		public Task<PrintResult> PrintRequestsAsync(RequestsPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
		{
			throw new NotSupportedException(StringTable.GetString42());
		}

		public Task<PrintResult> PrintTextAsync(NonfiscalReceiptPrintContext printContext, PrintingOptions options, CancellationToken cancellationToken)
		{
			throw new NotSupportedException(StringTable.GetString43());
		}

		private async Task SendAsync(ReceiptFileContext context, EmailPrintingOptions options, CancellationToken cancellationToken)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			if (options == null)
				throw new ArgumentNullException(nameof(options));

			// Only the file-name part goes into the attachment, so a path like out\r1.pdf is sent
			// as r1.pdf.
			ContentType contentType = context.ContentType.ToMimeContentType();
			string fileName = Path.GetFileName(context.FileName);

			// The client and the file stream stay open until the send finishes, because
			// MimeContent reads the attachment from the stream while the message is written.
			using (var client = await this.CreateClientAsync(cancellationToken).ConfigureAwait(false))
			{
				using (var stream = context.CreateFileStream())
				{
					// Option text wins over configured text, and an empty string is used when both
					// are null.
					var bodyMessage = new TextPart(MimeKit.Text.TextFormat.Html)
					{
						Text = options.Body ?? this.settings.Body ?? string.Empty
					};

					var attachment = new MimePart(contentType)
					{
						Content = new MimeContent(stream, ContentEncoding.Default),
						ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
						ContentTransferEncoding = ContentEncoding.Default,
						FileName = fileName
					};

					var multipart = new Multipart("mixed");
					multipart.Add(bodyMessage);
					multipart.Add(attachment);

					var message = new MimeMessage
					{
						Body = multipart,
						Subject = options.Subject ?? this.settings.Subject ?? string.Empty
					};

					var addressFrom = new MailboxAddress(this.settings.DisplayName, this.settings.AddressFrom);
					message.From.Add(addressFrom);

					var addressTo = new MailboxAddress(options.RecipientDisplayName, options.To);
					message.To.Add(addressTo);

					try
					{
						await client.SendAsync(message, cancellationToken).ConfigureAwait(false);
					}
					catch (OperationCanceledException)
					{
						// Cancellation is rethrown before the catch-all so callers can tell it
						// apart from a send failure.
						throw;
					}
					catch (SmtpCommandException ex) when (client.IsAuthenticated && ex.ErrorCode == SmtpErrorCode.RecipientNotAccepted)
					{
						throw new PrinterException("Failed to send to recipient.", ex);
					}
					catch (Exception ex)
					{
						throw new PrinterException("Failed to send email.", ex);
					}
				}
			}
		}

		private async Task<SmtpClient> CreateClientAsync(CancellationToken cancellationToken)
		{
			SmtpClient client = new SmtpClient
			{
				Timeout = this.settings.Timeout,
				DeliveryStatusNotificationType = DeliveryStatusNotificationType.Full
			};

			if (!this.settings.ValidateServerCertificate)
			{
				// With validation turned off in settings, every server certificate is accepted
				// whatever its errors.
				client.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
				{
					// don't validate

					return true;
				};
			}

			client.CheckCertificateRevocation = this.settings.CheckCertificateRevocation;

			try
			{
				await client.ConnectAsync(this.settings.Host, this.settings.Port, this.settings.EnableSsl, cancellationToken).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PrinterException(Properties.Resources.EmailPrinter_FailedToOpenTheConnectionToTheEmailServer, ex);
			}

			// Authentication is skipped entirely when disabled, leaving a connected but
			// unauthenticated client.
			if (this.settings.Authenticate)
			{
				string userName = this.settings.Credentials.UserName;
				var securePassword = this.settings.Credentials.Password;

				var credentials = new System.Net.NetworkCredential(userName, securePassword);

				// Only MailKit authentication errors are wrapped; other exceptions from this call
				// propagate as they are.
				try
				{
					await client.AuthenticateAsync(credentials).ConfigureAwait(false);
				}
				catch (MailKit.Security.AuthenticationException ex)
				{
					throw new PrinterException(Properties.Resources.EmailPrinter_FailedToAuthenticateWithTheEmailServer, ex);
				}
			}

			return client;
		}
	}
}
