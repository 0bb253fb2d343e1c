/*
 * Prints by uploading the document instead of driving a device. PrintAsync checks its arguments,
 * passes the document to the uploader, logs the returned URI at debug level and reports success.
 * Any exception from the upload is logged and turned into a failed result rather than thrown.
 * Status, drawer and close calls do no work, so the only state is the two injected services.
 */
using Conversions;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IPrinter = Conversions.IPrinter;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing
{
	internal sealed class CloudPrinter : IPrinter
	{
		private readonly DocumentUploader documentUploader;

		private readonly ILogger logger;

		public CloudPrinter(DocumentUploader uploader, ILoggerFactory loggerFactory)
		{
			if (loggerFactory == null)
			{
				throw new ArgumentNullException(Strings.cp());
			}
			logger = loggerFactory.CreateLogger<CloudPrinter>();
			documentUploader = uploader ?? throw new ArgumentNullException(Strings.tD());
		}

		public async Task<PrintResult> PrintAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken)
		{
			if (document == null)
			{
				throw new ArgumentNullException(Strings.KR());
			}
			if (options == null)
			{
				throw new ArgumentNullException(Strings.fx());
			}
			try
			{
				// ConfigureAwait(false) keeps the continuation off any captured synchronization
				// context, so callers blocking on the task cannot deadlock it.
				Uri value = await documentUploader.UploadAsync(document, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				logger.LogDebug(Strings.wS(), value);
				return new PrintResult(true);
			}
			catch (Exception exception)
			{
				// The catch also takes OperationCanceledException, so a cancelled upload comes
				// back as PrintResult(false), not as a thrown cancellation.
				logger.LogError(exception, Strings.ws());
				return new PrintResult(false);
			}
		}

		public Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken)
		{
			return Task.FromResult(PrinterStatusInfo.Online);
		}

		public Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
		{
			// default(bool?) is null, so the result reports neither an opened nor a failed drawer.
			return Task.FromResult(new OpenDrawerResult(default(bool?)));
		}

		public Task CloseAsync(CancellationToken cancellationToken)
		{
			return Task.CompletedTask;
		}
	}
}
