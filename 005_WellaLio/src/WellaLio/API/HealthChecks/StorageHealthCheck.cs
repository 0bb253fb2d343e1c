/*
 * Checks the protected storage through the client. A failed info query is Degraded when an
 * action-required exception is found in the error chain, and Unhealthy otherwise. A read-only
 * storage is Degraded. In all other cases, the used share of capacity is compared with two
 * percentage thresholds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using WellaLio.API.DTOs;
using CyroRex.SwissbitWormApi;

namespace WellaLio.API.HealthChecks
{
    /// <summary>
    /// Represents the health check of the storage.
    /// </summary>
    public sealed class StorageHealthCheck : ClientHealthCheck
    {
        /// <summary>
        /// Both thresholds are percentages compared against Used / Total * 100 using
        /// greater-or-equal.
        /// </summary>
        private const decimal StorageAlmostFullThreshold = 75M;
        private const decimal StorageFullThreshold = 99M;

        public StorageHealthCheck(IClientProvider clientProvider)
            : base(clientProvider) { }

        protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object?> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            var storageInfoResult = await client.GetStorageInfoAsync(cancellationToken)
                .AsResult(i => new StorageInfoDTO(i))
                .ConfigureAwait(false);

            if (storageInfoResult.IsSuccess)
            {
                healthData["storage"] = storageInfoResult.Value;
            }
            else
            {
                // The required action name and its message are reported, and the original error is
                // not attached to the result.
                if (TryGetRequiredAction(storageInfoResult.Error, out var requiredAction))
                {
                    healthData["storageAction"] = requiredAction.Action.ToString();

                    return HealthCheckResult.Degraded(requiredAction.Message, null, healthData);
                }

                healthData["error"] = GetErrorMessage(storageInfoResult.Error);

                return HealthCheckResult.Unhealthy("Nepodarilo sa načítať informácie z úložiska.", storageInfoResult.Error, healthData);
            }

            // The read-only test comes before the capacity check, so a locked storage is reported
            // as Degraded however full it is.
            if (storageInfoResult.Value.IsReadOnly)
            {
                return HealthCheckResult.Degraded("Chránené dátové úložisko je uzamknuté proti zápisu.", null, healthData);
            }

            // Example: Used 80 of Total 100 gives 80, which is below 99 but at least 75, so the
            // almost-full branch returns Unhealthy and records almostFullThreshold. A Total of 0
            // makes the decimal division throw DivideByZeroException.
            var usedPercentage = (decimal)storageInfoResult.Value.Capacity.Used / (decimal)storageInfoResult.Value.Capacity.Total * 100;
            healthData["usedPercentage"] = usedPercentage;
            if (usedPercentage >= StorageFullThreshold)
            {
                healthData["fullThreshold"] = StorageFullThreshold;

                return HealthCheckResult.Unhealthy("Chránené dátové úložisko je naplnené.", null, healthData);
            }
            else if (usedPercentage >= StorageAlmostFullThreshold)
            {
                healthData["almostFullThreshold"] = StorageAlmostFullThreshold;

                return HealthCheckResult.Unhealthy("Chránené dátové úložisko je takmer plné.", null, healthData);
            }
            else
            {
                return HealthCheckResult.Healthy("Chránené dátové úložisko je v poriadku.", healthData);
            }
        }

        /// <summary>
        /// Walks from the outermost error down its InnerException chain and returns the first
        /// SwissbitActionRequiredException found. For an AggregateException only its first inner
        /// exception is followed, and a null error returns false.
        /// </summary>
        private static bool TryGetRequiredAction(Exception? error, out SwissbitActionRequiredException? action)
        {
            var exception = error;
            while (exception is not null)
            {
                if (exception is SwissbitActionRequiredException actionRequired)
                {
                    action = actionRequired;
                    return true;
                }

                exception = exception.InnerException;
            }

            action = default;

            return false;
        }
    }
}
