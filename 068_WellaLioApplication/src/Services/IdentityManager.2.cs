/*
 * Reads and stores cash register identities as timestamped records in an identity record
 * repository. A new identity is appended as a record created at the clock's current time, so older
 * records stay available as history. GetSingleAsync turns the ordered history for a code into
 * consecutive validity ranges. It then returns the one identity whose range meets the query's
 * ValidAt range.
 */
#region Imports

using JetBrains.Annotations;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace WellaLio.Application.Services
{
    internal sealed class IdentityManager : IIdentityManager
    {
        public IdentityManager(
            IDateTimeProvider dateTimeProvider,
            IIdentityRecordRepository identityRecordRepository)
        {
            this.DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.Repository = identityRecordRepository ?? throw new ArgumentNullException(nameof(identityRecordRepository));
        }

        [NotNull]
        private IDateTimeProvider DateTimeProvider { get; }

        [NotNull]
        private IIdentityRecordRepository Repository { get; }

        public async Task<IReadOnlyList<Identity>> FindAllIdentities(CancellationToken cancellationToken)
        {
            var recordFilter = new IdentityRecordFilter();
            // An empty filter is passed, so the latest-records query is not narrowed.
            var identityRecords = await this.Repository.FindLatestIdentitiesAsync(recordFilter, cancellationToken).ConfigureAwait(false);
            var identities = identityRecords
                .Select((i) => i.Identity)
                .ToReadOnlyCollection();
            return identities;
        }

        public async Task<Identity> GetIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            var record = await this.Repository.FindLatestIdentityAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            // A code with no records is treated as an error here rather than giving a null result.
            if (record == null)
            {
                throw new IdentityNotFoundException(cashRegisterCode);
            }

            return record.Identity;
        }

        public async Task<Identity> GetSingleAsync(SingleIdentityQuery query, CancellationToken cancellationToken)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var recordFilter = new IdentityRecordFilter()
            {
                CashRegisterCode = query.CashRegisterCode,
            };
            var queryValidityRange = query.ValidAt;

            // Records are sorted by CreateDate so each record's range can end where the next one
            // begins.
            var identityRecords = (await this.Repository.FindIdentitiesAsync(recordFilter, cancellationToken).ConfigureAwait(false))
                .OrderBy((i) => i.CreateDate)
                .ToReadOnlyCollection();
            var records = new List<Identity>();

            for (int index = 0; index < identityRecords.Count; index++)
            {
                var identityRecord = identityRecords[index];
                var nextIdentityRecord = (index + 1) < identityRecords.Count ? identityRecords[index + 1] : null;

                // Example: records created at 10:00 and 12:00 give one range from 10:00 to one
                // tick before 12:00 and one from 12:00 with no end, so the last record stays
                // open-ended.
                DateTimeOffset? recordValidTo = nextIdentityRecord != null
                    ? nextIdentityRecord.CreateDate.AddTicks(-1)
                    : (DateTimeOffset?)null;

                var recordValidityRange = new DateTimeOffsetRange(identityRecord.CreateDate, recordValidTo);

                if (recordValidityRange.HasIntersectionWith(queryValidityRange))
                {
                    records.Add(identityRecord.Identity);
                }
            }

            // No matching range and more than one matching range both fail, with different
            // exception types; a query range spanning 12:00 in the example above would match both
            // records.
            if (records.Count == 0)
            {
                throw new IdentityNotFoundException("Zadaným kritériam nevyhovuje žiadna identita.");
            }

            if (records.Count > 1)
            {
                throw new InvalidOperationException("Zadaným kritériam vyhovuje viacero identít.");
            }

            var result = records[0];
            return result;
        }

        public async Task AddIdentityAsync(Identity identity, CancellationToken cancellationToken)
        {
            if (identity is null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            // Cancellation is checked after the clock call, so a cancelled request is not
            // inserted.
            cancellationToken.ThrowIfCancellationRequested();

            var identityRecord = new IdentityRecord(now, identity);
            await this.Repository.InsertAsync(identityRecord, cancellationToken).ConfigureAwait(false);
        }
    }
}
