/*
 * Reports on the queue of unprocessed register tokens. It first forces queue initialization, then
 * filters for unprocessed items and returns Healthy when there are none. For a non-empty queue it
 * loads the latest identities and the current time, and builds one entry per token with its
 * registration threshold and whether that threshold has passed. It then reports Degraded, or
 * Unhealthy once any entry is overdue. A failure while initializing or loading that context ends
 * the check as Unhealthy, with the error message in the health data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using WellaLio.API;
using WellaLio.API.DTOs;

namespace WellaLio.API.HealthChecks
{
    /// <summary>
    /// Represents the health check of the queue.
    /// </summary>
    public sealed class QueueHealthCheck : ClientHealthCheck
    {
        public QueueHealthCheck(IClientProvider clientProvider)
            : base(clientProvider) { }

        protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object?> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            // Forcibly initialize the queue before checking.
            try
            {
                await client.InitializeQueueAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception error)
            {
                healthData["error"] = GetErrorMessage(error);

                return new HealthCheckResult(HealthStatus.Unhealthy, "Kontrola stavu fronty neodoslaných správ zlyhala.", error, healthData);
            }

            var queueQuery = new RegisterTokenQuery(new RegisterTokenFilter { State = RegisterTokenFilterState.Unprocessed }, Pagination.All);
            var queueResult = client.Queue.Filter(queueQuery);
            // An empty queue returns before identities and time are loaded, so those calls happen
            // only when there is something to evaluate.
            if (queueResult.TotalCount is 0)
            {
                return HealthCheckResult.Healthy("Fronta neodoslaných správ je prázdna.", healthData);
            }

            // Load context necessary for evaluation actual state of the queue items.
            var identities = default(IReadOnlyList<Identity>);
            var now = default(DateTimeOffset);
            try
            {
                identities = await client.IdentityManager.FindLatestIdentitiesAsync(cancellationToken).ConfigureAwait(false);
                // One time value is fetched and reused for every entry, and it is also recorded
                // under "now".
                now = await client.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception error)
            {
                healthData["error"] = GetErrorMessage(error);

                return new HealthCheckResult(HealthStatus.Unhealthy, "Kontrola stavu fronty neodoslaných správ zlyhala.", error, healthData);
            }

            var queue = queueResult.Items
                .Select(i => new RegisterTokenDTO(i))
                .ToList()
                .Select((RegisterTokenDTO token) => CreateEntry(token, now, identities))
                .ToImmutableList();

            var descriptionBuilder = new StringBuilder();
            // A non-empty queue is never Healthy: it stays Degraded unless an entry has exceeded
            // its threshold.
            var status = HealthStatus.Degraded;

            healthData["now"] = now;

            // With 3 items, the int overload casts to uint and picks the 2–4 form, giving
            // "obsahuje 3 položky". The forms contain no placeholder, so the count appears only
            // once, from the interpolation.
            descriptionBuilder.Append($"Fronta neodoslaných dátových správ obsahuje {queue.Count} {queue.Count.ToPluralizedString("položku", "položky", "položiek")}");
            // Entries whose flag is null because no identity matched are not counted.
            var exceededRegistrationThreshold = queue.Count(e => e.HasExceededRegistrationThreshold is true);
            if (exceededRegistrationThreshold > 0)
            {
                status = HealthStatus.Unhealthy;
                descriptionBuilder.Append($" z čoho {exceededRegistrationThreshold} prekročilo maximálny čas pre registráciu");
            }
            descriptionBuilder.Append('.');

            healthData["queue"] = queue;

            var description = descriptionBuilder.ToString();
            return new HealthCheckResult(status, description, null, healthData);
        }

        private static EntryDto CreateEntry(RegisterTokenDTO tokenDto, DateTimeOffset now, IReadOnlyList<Identity> identities)
        {
            // Picks the first identity whose organization unit has the token's cash register code;
            // with no match, both threshold fields of the entry stay null.
            var identity = identities.FirstOrDefault(i => i.OrganizationUnit.CashRegisterCode == (ORPCode)tokenDto.RequestContext.CashRegisterCode);
            var registrationThreshold = default(TimeSpan?);
            var hasExceededRegistrationThreshold = default(bool?);
            if (identity is not null)
            {
                registrationThreshold = identity.OrganizationUnit.HasRegistrationException ?
                    TimeSpan.FromHours(96) :
                    TimeSpan.FromDays(30);
                // Example: a token created at time T under a unit with a registration exception
                // has a deadline of T plus 96 hours and is overdue once now is later than that;
                // without the exception the deadline is T plus 30 days.
                var lastSubmitDate = tokenDto.RequestContext.CreateDate + registrationThreshold;

                // If the sum is null, the flag is false rather than null.
                hasExceededRegistrationThreshold = lastSubmitDate is var v and not null ? now > v : false;
            }

            return new EntryDto
            {
                RegistrationThreshold = registrationThreshold,
                HasExceededRegistrationThreshold = hasExceededRegistrationThreshold,
                Token = tokenDto
            };
        }

        internal sealed record EntryDto
        {
            public TimeSpan? RegistrationThreshold { get; set; }

            public bool? HasExceededRegistrationThreshold { get; set; }

            public RegisterTokenDTO Token { get; set; }
        }
    }
}
