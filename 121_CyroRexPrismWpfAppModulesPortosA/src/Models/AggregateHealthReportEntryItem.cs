/*
 * Abstract base that pairs a non-blank key with a HealthCheckResult. The constructor rejects null,
 * empty or whitespace keys and stores the result unchanged.
 */
using System;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public abstract class AggregateHealthReportEntryItem
    {
        public AggregateHealthReportEntryItem(string key, HealthCheckResult result)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
            }

            Key = key;
            Result = result;
        }
        public string Key { get; }
        public HealthCheckResult Result { get; }
    }
}
