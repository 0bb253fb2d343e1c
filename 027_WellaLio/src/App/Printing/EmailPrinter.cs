/*
 * Sends a print document as an email attachment over SMTP and reports success or failure as a
 * print result. PrintAsync first passes the document to the uploader, then SendEmailAsync builds a
 * fresh SMTP client, connects and optionally authenticates through Connect, and mails the
 * document. After that, PrintAsync passes the Uri from the upload to the uploader's download call.
 * Printer status is judged only by whether a connection and login succeed. Drawer and close
 * operations do nothing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Device;
using CommunityToolkit.Diagnostics;
using Conversions;
using MailKit.Net.Smtp;
using Messages;
using Microsoft.Extensions.Logging;
using MimeKit;
using MimeKit.Text;
using WellaLio;
using App.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Exceptions;
using TextFormat = MimeKit.Text.TextFormat;
using IPrinter = Conversions.IPrinter;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing
{
	internal sealed class EmailPrinter : IPrinter
	{
		private readonly SmtpSettings settings;

		private readonly DocumentUploader documentConverter;

		private readonly ILogger logger;

		public EmailPrinter(SmtpSettings options, DocumentUploader documentUploader, ILoggerFactory loggerFactory)
		{
			if (loggerFactory == null)
			{
				throw new ArgumentNullException(nameof(loggerFactory));
			}
			logger = loggerFactory.CreateLogger<EmailPrinter>();
			settings = options ?? throw new ArgumentNullException("options");
			documentConverter = documentUploader ?? throw new ArgumentNullException(nameof(documentUploader));
		}

		/// <summary>
		/// Builds a new client from the settings for each call; callers own it and dispose it. The
		/// timeout is given in milliseconds, so a 30-second setting becomes 30000.
		/// </summary>
		private SmtpClient Create()
		{
			SmtpClient smtpClient = new SmtpClient
			{
				Timeout = (int)settings.Timeout.TotalMilliseconds,
				DeliveryStatusNotificationType = DeliveryStatusNotificationType.Full
			};
			SmtpClient smtpClient2 = smtpClient;
			// When validation is turned off, the callback returns true, so every server
			// certificate is accepted whatever its policy errors.
			if (!settings.ValidateServerCertificate)
			{
				smtpClient2.ServerCertificateValidationCallback = (object sender, System.Security.Cryptography.X509Certificates.X509Certificate?  X509Certificate, System.Security.Cryptography.X509Certificates.X509Chain?  x509Chain, System.Net.Security.SslPolicyErrors certificateSslPolicyErrors) => true;
			}
			smtpClient2.CheckCertificateRevocation = settings.CheckCertificateRevocation;
			return smtpClient2;
		}

		/// <summary>
		/// Connects, then authenticates only if authentication is enabled and credentials are
		/// present; otherwise the client stays connected without logging in. Cancellation is not
		/// wrapped, so it passes through unchanged.
		/// </summary>
		private async Task Connect(SmtpClient client, CancellationToken cancellationToken)
		{
			Guard.IsNotNull(client);
			// An already authenticated client needs no new connection, so the method returns
			// early.
			if (client.IsAuthenticated)
			{
				return;
			}
			try
			{
				await client.ConnectAsync(settings.Host, settings.Port, settings.EnableSsl, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception ex2) when (!(ex2 is OperationCanceledException))
			{
				throw new PrinterException(Strings.Exception_EmailConnectionToHostFailed, ex2);
			}
			if (!settings.Authenticate)
			{
				return;
			}
			WellaLio.Core.Data.Credentials credentials = settings.Credentials;
			if (credentials == null)
			{
				return;
			}
			global::System.Net.NetworkCredential networkCredential = new global::System.Net.NetworkCredential(credentials.UserName, credentials.Password);
			try
			{
				// Login is not given the cancellation token, so cancelling does not interrupt this
				// step.
				await client.AuthenticateAsync(networkCredential).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (MailKit.Security.AuthenticationException ex)
			{
				throw new PrinterException(Strings.Exception_EmailAuthenticationFailed, ex);
			}
		}

		/// <summary>
		/// Returns a failed result instead of throwing for any upload or send error, including
		/// cancellation. Invalid arguments or options of the wrong type still throw.
		/// </summary>
		public async Task<PrintResult> PrintAsync(PrintDocument data, PrintingOptions options, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (options == null)
			{
				throw new ArgumentNullException("options");
			}
			EmailPrintingOptions emailOptions = options as EmailPrintingOptions;
			if (emailOptions == null)
			{
				throw new ArgumentException(Strings.Exception_InvalidPrintingOptions, "options");
			}
			Uri mailOrder;
			try
			{
				mailOrder = await documentConverter.UploadAsync(data, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				await SendEmailAsync(data, emailOptions, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception exception)
			{
				LoggerExtensions.LogError(logger, exception, Strings.Exception_DocumentCreationFailed, Array.Empty<object>());
				return new PrintResult(false);
			}
			// Runs only after a successful send. A failure here is logged as a warning and the
			// result stays successful.
			try
			{
				await documentConverter.DownloadAsync(mailOrder, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception exception2)
			{
				LoggerExtensions.LogWarning(logger, exception2, Strings.Warning_RemoveTempFilesFailed, new object[1] { mailOrder });
			}
			return new PrintResult(true);
		}

		private async Task SendEmailAsync(PrintDocument data, EmailPrintingOptions options, CancellationToken cancellationToken)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			// The content type is worked out before connecting, so a document whose type cannot be
			// resolved fails before any network traffic.
			ContentType contentType = ContentTypeExtensions.ToMimeKit(MediaFileExtensions.GetContentType(data));
			using SmtpClient client = Create();
			await Connect(client, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			using MemoryStream memoryStream = new MemoryStream();
			await data.WriteToAsync(memoryStream, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			// Rewinds the stream after writing. Without this the attachment content would be read
			// from the end and come out empty.
			memoryStream.Position = 0L;
			MimeMessage message = new MimeMessage
			{
				Body = new Multipart("mixed")
				{
					new TextPart(TextFormat.Html)
					{
						// Values from the per-call options take precedence over the configured
						// settings, and an empty string is used when both are null.
						Text = (options.Body ?? settings.Body ?? string.Empty)
					},
					new MimePart(contentType)
					{
						Content = new MimeContent(memoryStream),
						ContentDisposition = new ContentDisposition("attachment"),
						ContentTransferEncoding = ContentEncoding.Base64,
						FileName = MediaFileExtensions.GetFileName(data)
					}
				},
				Subject = (options.Subject ?? settings.Subject ?? string.Empty)
			};
			message.From.Add(new MailboxAddress(settings.DisplayName, settings.AddressFrom));
			MailboxAddress mailboxAddress = new MailboxAddress(options.RecipientDisplayName, (string)options.To);
			message.To.Add(mailboxAddress);
			try
			{
				await client.SendAsync(message, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (SmtpCommandException ex) when (client.IsAuthenticated && ex.ErrorCode == SmtpErrorCode.RecipientNotAccepted)
			{
				throw new PrinterException(Strings.Exception_EmailSendingFailed, ex);
			}
			catch (Exception ex2) when (!(ex2 is OperationCanceledException))
			{
				throw new PrinterException(Strings.Exception_EmailSendingFailedGeneric, ex2);
			}
		}

		/// <summary>
		/// Any exception from connecting or logging in, cancellation included, is reported as
		/// offline rather than thrown.
		/// </summary>
		public async Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken)
		{
			using SmtpClient client = Create();
			try
			{
				await Connect(client, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				return PrinterStatusInfo.Online;
			}
			catch (Exception)
			{
				return PrinterStatusInfo.Offline;
			}
		}

		/// <summary>
		/// This printer has no drawer; the call completes at once with a null-valued result.
		/// </summary>
		Task<OpenDrawerResult> IPrinter.OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
		{
			return Task.FromResult(new OpenDrawerResult(null));
		}

		/// <summary>
		/// There is no persistent connection to close, because each operation creates and disposes
		/// its own client.
		/// </summary>
		Task IPrinter.CloseAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}
	}
}
