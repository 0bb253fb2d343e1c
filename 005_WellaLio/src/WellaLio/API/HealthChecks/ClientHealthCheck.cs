/*
 * Base for health checks that need a Client. CheckHealthAsync obtains one from the injected
 * provider and hands it, with a new health-data dictionary, to the subclass's
 * CheckClientHealthAsync. If obtaining the client throws, the check reports Unhealthy with the
 * exception's message under "error", and the subclass is never called.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace WellaLio.API.HealthChecks;

public abstract class ClientHealthCheck
    : HealthCheck
{
    private readonly IClientProvider _clientProvider;

    public ClientHealthCheck(IClientProvider clientProvider)
    {
        _clientProvider = clientProvider;
    }

    protected abstract Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object> healthData, HealthCheckContext context, CancellationToken cancellationToken = default);

    /// <summary>
    /// Sealed, so every subclass runs behind the client-creation step and cannot skip its failure
    /// handling.
    /// </summary>
    public sealed override Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        var healthData = new Dictionary<string, object>();

        Client client;

        try
        {
            client = _clientProvider.GetClient();
        }
        catch (Exception ex)
        {
            healthData["error"] = this.GetErrorMessage(ex);

            return Task.FromResult(HealthCheckResult.Unhealthy("Inicializácia klienta zlyhala.", ex, healthData));
        }

        return this.CheckClientHealthAsync(client, healthData, context, cancellationToken);
    }
}
