/*
 * Stores identities per cash register code as time-stamped records and answers lookups over that
 * history. Adding wraps an identity with the current time from the date-time provider and saves
 * it. Lookups read records back from the store and unwrap their identities. The single-identity
 * lookup treats each record as valid from its creation until just before the next record's
 * creation, and returns the one whose span intersects the requested range.
 */
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilities;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data;

namespace CashRegisterCache
{
    internal sealed class IdentityManager : IIdentityManager
    {
        private readonly ILogger                logger;
        private readonly IDateTimeProvider      dateTimeProvider;
        private readonly IIdentityRecordStore   repository;

        public IdentityManager(IDateTimeProvider dateTimeProvider, IIdentityRecordStore repository, ILogger logger)
        {
            // The logger is stored without a null check; it is only used when
            // GetSingleIdentityAsync finds no matching identity.
            this.logger           = logger;
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.repository       = repository       ?? throw new ArgumentNullException(nameof(repository));
        }
        private IDateTimeProvider DateTimeProvider => dateTimeProvider;
        private IIdentityRecordStore Repository => repository;

        public async Task<IReadOnlyList<Identity>> FindLatestIdentitiesAsync (CancellationToken cancellationToken)
        {
            return (await Repository.GetIdentities(cancellationToken).ConfigureAwait(false)).
                                    Select(record => record.Identity).
                                    ToReadOnlyCollection();
        }
          
        public async Task<Identity> GetLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            // A null result from the store becomes IdentityNotFoundException, so this method never
            // returns null.
            var latestIdentityRecord = await Repository.FindIdentity(cashRegisterCode, cancellationToken).ConfigureAwait(false) ?? throw new IdentityNotFoundException(cashRegisterCode);
            return latestIdentityRecord.Identity;
        }

        public async Task<Identity> GetSingleIdentityAsync(SingleIdentityFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            var identityRecord_filter = new IdentityRecordFilter { CashRegisterCode = filter.CashRegisterCode };
            var validAtRange = filter.ValidAt;

            // Sorting by CreateDate is required because each record's validity ends where the next
            // record in this order begins.
            var relatedIdentityRecords = (await Repository.FindIdentities(identityRecord_filter, cancellationToken).ConfigureAwait(false)).
                                                          OrderBy(record => record.CreateDate).
                                                          ToReadOnlyCollection();

            var relatedIdentities = new List<Identity>();

            for (var i = 0; i < relatedIdentityRecords.Count; i++)
            {
                var identityRecord = relatedIdentityRecords[i];

                var nextIdentityRecord = i + 1 < relatedIdentityRecords.Count
                                             ? relatedIdentityRecords[i + 1]
                                             : null;

                var start = identityRecord.CreateDate;
                // Example: records created at 10:00 and 12:00 get spans from 10:00 to one tick
                // before 12:00, and from 12:00 with a null end. Subtracting the tick keeps the two
                // spans from sharing the instant 12:00. The last record is the only one with a
                // null end.
                var end = nextIdentityRecord?.CreateDate.AddTicks(-1);

                var validRange = new DateTimeOffsetRange(start, end);

                if (validRange.HasIntersectionWith(validAtRange))
                {
                    relatedIdentities.Add(identityRecord.Identity);
                }
            }

            // No match logs every create date and throws not found. A ValidAt range that crosses a
            // record boundary intersects two spans and reaches the default branch.
            switch (relatedIdentities.Count)
            {
                case 0:
                    logger.LogError("Identity valid at {ValidAt} not found. Identity create dates: {CreateDates}.",
                                    filter.ValidAt,
                                    relatedIdentityRecords.Select(record => record.CreateDate));
                    throw new IdentityNotFoundException($"Identity valid at {filter.ValidAt} was not found.");
                case 1:
                    return relatedIdentities[0];
                default:
                    throw new InvalidOperationException("Database does not allowes identities with overlapping creation dates.");
            }
        }

        public async Task AddIdentityAsync(Identity identity, CancellationToken cancellationToken)
        {
            if (identity == null)
                throw new ArgumentNullException(nameof(identity));

            // The timestamp comes from the provider, not the system clock. The check after it
            // stops the save if cancellation arrived while the time was being fetched.
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            var record = new IdentityRecord(now, identity);

            await this.Repository.SaveIdentity(record, cancellationToken).ConfigureAwait(false);
        }
    }
}
