/*
 * Declares an async, cancellable query for printer status, keyed by a DrawerPin.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;

namespace Utilities
{
	internal interface IPrinterStatusProvider
	{
		Task<PrinterStatus> GetPrinterStatus(DrawerPin pin, CancellationToken cancellationToken);
	}
}
