using Microsoft.Extensions.Localization;

namespace CyroRex.Extensions.Diagnostics.HealthChecks;

/// <summary>
/// Reports that a check does not apply (the service is switched off or restarting): that is no
/// fault, so it counts as healthy, with the reason as the description.
/// </summary>
public static class LocalizedHealthCheckReporterNotApplicableExtensions
{
    public static void ReportNotApplicable(this ILocalizedHealthCheckReporter self, Func<IStringLocalizer, string>? description = null, IReadOnlyDictionary<string, object>? data = null)
    {
        self.ReportHealthy(description, data);
    }
}
