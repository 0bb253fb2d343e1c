/*
 * Health check that verifies the license through the client and grades the result by its alerts. A
 * failed verification yields Unhealthy with the error. Otherwise the DTO is stored under
 * "license", and warning and error alerts are gathered from both the top-level and storage alert
 * lists. Any error alert gives Unhealthy, otherwise any warning gives Degraded, otherwise Healthy.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using WellaLio.API.DTOs;

namespace WellaLio.API.HealthChecks;

public sealed class LicenseStatusHealthCheck
    : ClientHealthCheck
{
    public LicenseStatusHealthCheck(IClientProvider clientProvider)
        : base(clientProvider)
    {
    }

    protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
    {
        var verificationResult = await client.VerifyLicenseAsync(cancellationToken: cancellationToken).AsResult(value => new LicenseVerificationResultDTO(value))
            .ConfigureAwait(false);

        if (verificationResult.IsSuccess)
        {
            healthData["license"] = verificationResult.Value;
        }
        else
        {
            healthData["error"] = GetErrorMessage(verificationResult.Error);

            return HealthCheckResult.Unhealthy("Overenie licencie zlyhalo.", verificationResult.Error, healthData);
        }

        // Null alert lists count as empty, so the filters below never see null.
        var resultAlerts = verificationResult.Value.Alerts ?? Array.Empty<LicenseVerificationResultAlertDTO>();
        var storageAlerts = verificationResult.Value.Storage.Alerts ?? Array.Empty<LicenseVerificationResultAlertDTO>();

        var warningAlerts = resultAlerts.Where(i => i.Type == LicenseVerificationResultAlertType.Warning)
            .Concat(storageAlerts.Where(i => i.Type == LicenseVerificationResultAlertType.Warning))
            .ToImmutableList();

        var errorAlerts = resultAlerts.Where(i => i.Type == LicenseVerificationResultAlertType.Error)
            .Concat(storageAlerts.Where(i => i.Type == LicenseVerificationResultAlertType.Error))
            .ToImmutableList();

        var healthStatus = HealthStatus.Healthy;
        var message = "Licencia je v poriadku.";

        if (warningAlerts.Count > 0)
        {
            healthStatus = HealthStatus.Degraded;
            message = "Licencia vyžaduje vašu pozornosť.";
        }

        // Checked after warnings so an error alert overrides Degraded; for example, one warning
        // plus one storage error gives Unhealthy with the problem message.
        if (errorAlerts.Count > 0)
        {
            healthStatus = HealthStatus.Unhealthy;
            message = "Bol zistený problém s licenciou.";
        }

        return new HealthCheckResult(healthStatus, message, verificationResult.Error, healthData);
    }
}
