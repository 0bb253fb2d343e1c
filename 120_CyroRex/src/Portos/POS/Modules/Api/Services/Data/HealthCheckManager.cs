/*
 * Requests a health check from the Portos API and converts the returned DTO into a
 * PortosHealthReport through the ToPortosHealthReport extension.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using CyroRex.Portos.POS.Modules.Api.Extensions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal sealed class HealthCheckManager : IHealthCheckManager {
        private readonly IPortosClient client;

        public HealthCheckManager(IPortosClient client) {
            // The client is required, so a null argument fails at construction rather than on the
            // first check.
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public async Task<PortosHealthReport> CheckHealthAsync(CancellationToken cancellationToken) {
            var healthReportDto = await client.GetHealthCheckApi().CheckHealthAsync(cancellationToken).ConfigureAwait(false);
            return healthReportDto.ToPortosHealthReport();
        }
    }
}
