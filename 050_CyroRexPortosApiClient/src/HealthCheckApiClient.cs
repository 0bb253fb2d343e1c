using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.ApiClient.DTOs;

namespace CyroRex.Portos.ApiClient;

/// <summary>
///     Represents a client for Portos HealthCheck API.
/// </summary>
public sealed class HealthCheckApiClient
{
    /// <summary>
    /// All requests go through this shared client.
    /// </summary>
    private readonly IPortosApiClient api;

    /// <summary>
    /// A null api fails at construction.
    /// </summary>
    internal HealthCheckApiClient(IPortosApiClient api) => this.api = api ?? throw new ArgumentNullException(nameof(api));

    /// <summary>
    ///     Checks the application health.
    /// </summary>
    /// <returns>
    ///     The returned asynchronous task yields the health report on completion.
    /// </returns>
    public Task<HealthReportDto?> CheckHealthAsync(CancellationToken cancellationToken)
    {
        // No SetAuthorize step is added, so the health check is sent without the authorization
        // step.
        return
            api.CreateGetRequest("api/v2/health")
                .SendAsync<HealthReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }
}
