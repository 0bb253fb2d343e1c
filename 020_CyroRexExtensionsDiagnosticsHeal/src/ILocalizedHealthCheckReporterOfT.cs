namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    /// <summary>
    /// A reporter whose descriptions are looked up in the resources of <typeparamref name="T"/>,
    /// registered once per reporting service.
    /// </summary>
    public interface ILocalizedHealthCheckReporter<T> : ILocalizedHealthCheckReporter
    {
    }
}
