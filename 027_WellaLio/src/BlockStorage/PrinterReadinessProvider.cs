/*
 * Answers printer status queries by asking the device client for its current status and converting
 * the response into status info. Readiness checking is always reported as required.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using CollectionExtensions;

using Messages;

using WellaLio;

using Protocol;

using Utilities;

namespace BlockStorage
{
    internal sealed class PrinterReadinessProvider : IPrinterStatusRepository
    {
        private readonly DeviceClient _client;

        public PrinterReadinessProvider(DeviceClient client)
        {
            _client = client ?? throw new ArgumentNullException(Strings.Do());
        }

        public bool IsPrinterReadinessRequired => true;

        /// <summary>
        /// Each call makes a fresh device request, and nothing is cached between calls.
        /// </summary>
        public async Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
        {
            var response = await _client.GetStatusAsync(cancellationToken).ConfigureAwait(false);
            return PrinterStatusExtensions2.GetPrinterStatusInfo(response);
        }
    }
}
