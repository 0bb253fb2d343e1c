/*
 * Health check that reads the client's connectivity monitor state and maps it to a health status.
 * A failed read gives Unhealthy with the error message. Otherwise the DTO is stored under
 * "network", and Up maps to Healthy, Down to Unhealthy, and Unknown or any other state to
 * Degraded.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using WellaLio.API.DTOs;

namespace WellaLio.API.HealthChecks;

public sealed class NetworkConnectivityStatusHealthCheck
    : ClientHealthCheck
{
    public NetworkConnectivityStatusHealthCheck(IClientProvider clientProvider)
        : base(clientProvider)
    {
    }

    protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        var monitorStatus = await client.ConnectivityMonitor.GetStateAsync(cancellationToken).AsResult(value => new ConnectivityMonitorStatusDTO(value))
            .ConfigureAwait(false);

        if (monitorStatus.IsSuccess)
        {
            healthData["network"] = monitorStatus.Value;
        }
        else
        {
            healthData["error"] = GetErrorMessage(monitorStatus.Error);

            return HealthCheckResult.Unhealthy("Kontrola stavu spojenia so serverom finančnej správy zlyhala.", monitorStatus.Error, healthData);
        }

        // The discard arm catches any state not listed above and reports its name in the message
        // instead of throwing.
        var (healthStatus, message) = monitorStatus.Value.State switch
        {
            InternetConnectionState.Up => (HealthStatus.Healthy, "Spojenie so serverom finančnej správy je v poriadku."),
            InternetConnectionState.Down => (HealthStatus.Unhealthy, "Spojenie so serverom finančnej správy je prerušené."),
            InternetConnectionState.Unknown => (HealthStatus.Degraded, "Spojenie so serverom finančnej správy sa nepodarilo zistiť." +
                                                                       "Je možné, že aplikácia je blokovaná z dôvodu nastavení firewall alebo proxy."),
            _ => (HealthStatus.Degraded, $"Internetové spojenie je v stave: {monitorStatus.Value.State}")
        };

        return new HealthCheckResult(healthStatus, message, monitorStatus.Error, healthData);
    }
}
