/*
 * Adapts the shared printer session to the status-repository interface. Each call sends one status
 * query and converts the reply to PrinterStatusInfo, and IsPrinterReadinessRequired is always
 * false.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;

namespace BlockStorage;

internal sealed class PrinterInfoReader : global::Utilities.IPrinterStatusRepository
{
	private readonly PrinterSession session;

	public bool IsPrinterReadinessRequired => false;

	public PrinterInfoReader(PrinterSession session)
	{
		this.session = session ?? throw new ArgumentNullException(global::ExpressionNames.Strings.Do());
	}

	public async Task<global::WellaLio.PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
	{
		// ConfigureAwait(false) lets the conversion run without returning to the caller's context.
		PrinterResponse response = await session.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		return global::CollectionExtensions.PrinterStatusExtensions.ToPrinterStatusInfo(response);
	}
}
