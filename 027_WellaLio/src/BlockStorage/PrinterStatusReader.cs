/*
 * Gets printer status for a given drawer pin through the shared session. It sends a status query
 * and then a drawer command, one after the other.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;

namespace BlockStorage;

internal sealed class PrinterStatusReader : global::Utilities.IPrinterStatusProvider
{
	private readonly PrinterSession session;

	public PrinterStatusReader(PrinterSession session)
	{
		this.session = session ?? throw new ArgumentNullException(global::ExpressionNames.Strings.Do());
	}

	public async Task<global::WellaLio.Core.Data.PrinterStatus> GetPrinterStatus(global::WellaLio.Core.Data.DrawerPin drawerPin, CancellationToken cancellationToken)
	{
		// The pin is converted first, so a conversion failure happens before any command reaches
		// the session.
		PinCommand command = global::CollectionExtensions.DrawerPinExtensions.ToDrawerPinChannel(drawerPin);
		PrinterResponse response = await session.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		// The status returned is the one read before the drawer command, so it does not show any
		// effect of that command.
		await session.OpenDrawerAsync(command, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		return global::CollectionExtensions.PrinterStatusExtensions.ToPrinterStatus(response);
	}
}
