/*
 * Finds backup entries in an insert batch that clash with stored backups on address. One helper
 * call queries the backups set and returns the pointers grouped by address. Each group is then
 * wrapped as a lookup result tagged with the backup-address index. The base validator receives
 * these results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class InsertBatchBackupEntryValidator : InsertBatchEntryValidator<BackupEntry>
    {
        /// <summary>
        /// This is the queryable set of stored backups that the duplicate lookup runs against.
        /// </summary>
        private readonly IQueryable<Backup> backups;

        public InsertBatchBackupEntryValidator(IQueryable<Backup> backups)
        {
            this.backups = backups;
        }

        protected override async Task<IEnumerable<DuplicateEntryLookupIndexResult<BackupEntry>>> LookupDuplicatesAsync(
            IEnumerable<BackupEntry> entriesToInsert,
            LookupDuplicatesOptions options,
            CancellationToken cancellationToken)
        {
            var result = new List<DuplicateEntryLookupIndexResult<BackupEntry>>();

            // The options passed in are handed to the helper unchanged.
            var backupPointersGroupByAddress = await DuplicateEntryLookupHelper
                .GetEntryPointersWithDuplicateAddressAsync<BackupEntry, Backup>(
                    backups,
                    entriesToInsert,
                    options,
                    cancellationToken).ConfigureAwait(false);

            // Each address group becomes exactly one result, so an empty grouping gives an empty
            // list rather than null.
            foreach (var backupPointerGroup in backupPointersGroupByAddress)
            {
                // Every result carries the same BackupAddress index, whatever address its group
                // holds.
                var backupDuplicateBatchCheck = new DuplicateEntryLookupIndexResult<BackupEntry>(
                    DuplicateEntryLookupIndex.BackupAddress,
                    backupPointerGroup);

                result.Add(backupDuplicateBatchCheck);
            }

            return result;
        }
    }
}
