/*
 * Stores identities as records stamped with their creation time and reads them back from an
 * identity record repository. GetLatestIdentityAsync returns the newest identity for one cash
 * register code and throws if there is none. GetSingleIdentityAsync derives a validity window for
 * each record: a record is valid from its own CreateDate until one tick before the next record's
 * CreateDate, and the last record's window has no upper bound. Exactly one identity must overlap
 * the requested range. AddIdentityAsync stamps the new record with the current time from
 * IDateTimeProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;

namespace WellaLio.Application.Services
{
    internal sealed class IdentityManager : IIdentityManager
    {
        #region Constructors

        public IdentityManager(IDateTimeProvider dateTimeProvider, IIdentityRecordRepository identityRecordRepository)
        {
            DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            Repository = identityRecordRepository ?? throw new ArgumentNullException(nameof(identityRecordRepository));
        }

        #endregion

        #region Properties

        private IDateTimeProvider DateTimeProvider { get; }

        private IIdentityRecordRepository Repository { get; }

        #endregion

        #region IIdentityManager Members

        public async Task<IReadOnlyList<Identity>> FindLatestIdentitiesAsync(CancellationToken cancellationToken)
        {
            var filter = new IdentityRecordFilter();

            IReadOnlyCollection<IdentityRecord> records = await Repository.FindLatestIdentitiesAsync(filter, cancellationToken).ConfigureAwait(false);

            return records.Select(i => i.Identity).ToReadOnlyCollection();
        }

        public async Task<Identity> GetLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            IdentityRecord record = await Repository.FindLatestIdentityAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            // Throws IdentityNotFoundException when nothing is stored, whereas the certificate
            // lookups return null.
            if (record == null)
                throw new IdentityNotFoundException(cashRegisterCode);

            return record.Identity;
        }

        public async Task<Identity> GetSingleIdentityAsync(SingleIdentityFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            var repositoryFilter = new IdentityRecordFilter()
            {
                CashRegisterCode = filter.CashRegisterCode
            };

            DateTimeOffsetRange queryValidityRange = filter.ValidAt;

            IReadOnlyCollection<IdentityRecord> records = await Repository.FindIdentitiesAsync(repositoryFilter, cancellationToken).ConfigureAwait(false);

            // The windows depend on this ordering by CreateDate and do not rely on the
            // repository's order.
            IReadOnlyList<IdentityRecord> orderedRecords = records.OrderBy(i => i.CreateDate).ToReadOnlyCollection();

            var identities = new List<Identity>();

            for (int i = 0; i < orderedRecords.Count; i++)
            {
                IdentityRecord currentRecord = orderedRecords[i];
                IdentityRecord nextRecord = i + 1 < orderedRecords.Count ? orderedRecords[i + 1] : null;

                DateTimeOffset lowerValidityBound = currentRecord.CreateDate;
                // Example: with records created at T and at T+2h, the first is valid from T until
                // one tick before T+2h, and the second has no upper bound. A query covering T+1h
                // to T+3h touches both windows.
                DateTimeOffset? upperValidityBound = nextRecord?.CreateDate.AddTicks(-1);

                var identityValidityRange = new DateTimeOffsetRange(lowerValidityBound, upperValidityBound);

                if (identityValidityRange.HasIntersectionWith(queryValidityRange))
                    identities.Add(currentRecord.Identity);
            }

            // Zero matches throws IdentityNotFoundException, and two or more, as in the T+1h to
            // T+3h example, throw InvalidOperationException.
            switch (identities.Count)
            {
                case 0:
                    throw new IdentityNotFoundException("Zadaným kritériam nevyhovuje žiadna identita.");

                case 1:
                    return identities[0];

                default:
                    throw new InvalidOperationException("Zadaným kritériam vyhovuje viacero identít.");
            }
        }

        public async Task AddIdentityAsync(Identity identity, CancellationToken cancellationToken)
        {
            if (identity == null)
                throw new ArgumentNullException(nameof(identity));

            DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            // Cancellation is checked after the time is read and before the record is inserted.
            cancellationToken.ThrowIfCancellationRequested();

            var record = new IdentityRecord(now, identity);

            await Repository.InsertAsync(record, cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
