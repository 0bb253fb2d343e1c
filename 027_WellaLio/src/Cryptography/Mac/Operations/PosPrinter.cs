/*
 * Print job for a point-of-sale printer that accepts one media type. Status, close and drawer
 * calls go to the record repository, cast to status interfaces it must also implement.
 * IsAutoOpenDrawerEnabled comes from the drawer configuration. CloseAsync checks readiness only
 * when the repository requires it, and throws different exceptions for an error status and for any
 * other non-ready status. OpenDrawerAsync prefers the caller's pin, falls back to the configured
 * pin, and reports success only for Ready.
 */
using Annotations;
using App.Printing2;
using App.ValidationRules;
using Conversions;
using Messages;
using WellaLio;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities;
using App.Serialization;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using IRecordRepository = App.ValidationRules.IRecordRepository;
using PrintDocument = Conversions.PrintDocument;

namespace Cryptography.Mac.Operations
{
	internal sealed class PosPrinter : PrintJobBase
	{
		private readonly IRecordRepository repository;

		private readonly PosPrinterDrawerConfiguration drawerConfiguration;

		/// <summary>
		/// A single-entry collection created per instance, so this printer accepts exactly one
		/// media type.
		/// </summary>
		private readonly IReadOnlyCollection<string> supportedMediaTypes = [Strings.KS()];

		protected override bool IsAutoOpenDrawerEnabled => drawerConfiguration.Enabled;

		protected override IReadOnlyCollection<string> SupportedMediaTypes => supportedMediaTypes;

		public PosPrinter(IRecordRepository recordRepository, IDateTimeProvider dateTimeProvider, PosPrinterDrawerConfiguration configuration)
			: base(recordRepository, dateTimeProvider)
		{
			// The repository is kept here as well as passed to the base, because the methods below
			// cast it to status interfaces.
			repository = recordRepository ?? throw new ArgumentNullException(Strings.Vb());
			drawerConfiguration = configuration ?? throw new ArgumentNullException(Strings.GetTableString2583());
		}

		protected override Task<PrintResult> PrintCoreAsync(PrintDocument document, CancellationToken cancellationToken)
		{
			return Task.FromResult((PrintResult)null);
		}

		public override Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken)
		{
			// The cast throws InvalidCastException unless the repository also implements
			// IPrinterStatusRepository.
			return ((IPrinterStatusRepository)repository).GetPrinterStatusInfoAsync(cancellationToken);
		}

		public override async Task CloseAsync(CancellationToken cancellationToken)
		{
			// When readiness is not required, closing returns without querying status at all.
			if (!repository.IsPrinterReadinessRequired)
			{
				return;
			}
			PrinterStatusInfo printerStatusInfo = await GetPrinterStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			if (printerStatusInfo.Status != PrinterStatus.Ready)
			{
				// Error goes through FromStatus so the exception carries the status info; any
				// other non-ready status gets a plain message.
				if (printerStatusInfo.Status != PrinterStatus.Error)
				{
					throw new PrinterNotReadyException(Strings.GetTableString2658());
				}
				throw PrinterNotReadyException.FromStatus(printerStatusInfo, Strings.GetTableString2659());
			}
		}

		public override async Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
		{
			// With pin null and a configured pin P, the query uses P; a given pin always wins over
			// the configuration.
			PrinterStatus status = await ((Utilities.IPrinterStatusProvider)repository).GetPrinterStatus(pin ?? drawerConfiguration.Pin, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			// Any status other than Ready yields false; this method does not consult
			// IsAutoOpenDrawerEnabled.
			return new OpenDrawerResult(status == PrinterStatus.Ready);
		}
	}
}
