/*
 * Returns the printer status and opens the cash drawer on the requested pin as part of the same
 * call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using CollectionExtensions;

using Messages;

using WellaLio;

using Protocol;

using Utilities;
using WellaLio.Core.Data;

namespace BlockStorage
{
    internal sealed class PrinterStatusProvider : IPrinterStatusProvider
    {
        private readonly DeviceClient _client;

        public PrinterStatusProvider(DeviceClient client)
        {
            _client = client ?? throw new ArgumentNullException(Strings.Do());
        }

        public async Task<PrinterStatus> GetPrinterStatus(DrawerPin drawerPin, CancellationToken cancellationToken)
        {
            var pinType = DrawerPinExtensions2.ToDrawerPinType(drawerPin);
            // Status is queried before the open command, so the returned value does not reflect
            // the drawer command. If opening fails, the exception replaces the status result.
            var response = await _client.GetStatusAsync(cancellationToken).ConfigureAwait(false);
            await _client.OpenDrawerAsync(pinType, cancellationToken).ConfigureAwait(false);

            return PrinterStatusExtensions2.GetPrinterStatus(response);
        }
    }
}
