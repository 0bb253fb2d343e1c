/*
 * Groups daily and shift report entries into duplicate groups for conflict resolution, one grouper
 * per entry kind. Each grouper keeps a queryable over its stored table and, for each call, hands
 * that table, the incoming entries and the query options to
 * AddressIndex.CreatePathKeysPredicateAsync. It then wraps every group that call yields in a
 * DuplicateGroup tagged with the matching ApplyOptions value. The two classes differ only in entry
 * type, table and tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using Commands;
using ConflictResolution;
using WellaLio.Storage.Indexing.Domain.Entities;
using Storage;

namespace App.RegistrationSync
{
    internal sealed class CertificateGrouper : ProcessorBase<DailyReportEntry>
    {
        /// <summary>
        /// Kept as a query rather than loaded rows, so every CreateGroupsAsync call reads the
        /// table's current contents through it.
        /// </summary>
        private readonly IQueryable<Certificate> dbSet;

        public CertificateGrouper(IQueryable<Certificate> dbSet)
        {
            this.dbSet = dbSet;
        }

        protected override async Task<IEnumerable<DuplicateGroup<DailyReportEntry>>> CreateGroupsAsync(IEnumerable<DailyReportEntry> entities, QueryOptions instructions, CancellationToken cancellationToken)
        {
            var eatablePathes = new List<DuplicateGroup<DailyReportEntry>>();

            // Despite its name, the awaited result is enumerated as a sequence of groups; each one
            // becomes exactly one DuplicateGroup, so an empty result gives an empty list.
            var predicate = await AddressIndex.CreatePathKeysPredicateAsync(dbSet, entities, instructions, cancellationToken).ConfigureAwait(false);
            foreach (var group in predicate)
            {
                // The Certificates tag marks these groups as coming from the certificate table, so
                // later processing can tell them apart from identity groups.
                var path = new DuplicateGroup<DailyReportEntry>(ApplyOptions.Certificates, group);
                eatablePathes.Add(path);
            }

            return eatablePathes;
        }
    }

    internal sealed class IdentityGrouper : ProcessorBase<ShiftReportEntry>
    {
        private readonly IQueryable<Identity> dbSet;

        public IdentityGrouper(IQueryable<Identity> dbSet)
        {
            this.dbSet = dbSet;
        }

        protected override async Task<IEnumerable<DuplicateGroup<ShiftReportEntry>>> CreateGroupsAsync(IEnumerable<ShiftReportEntry> entities, QueryOptions instructions, CancellationToken cancellationToken)
        {
            var eatablePathes = new List<DuplicateGroup<ShiftReportEntry>>();

            var predicate = await AddressIndex.CreatePathKeysPredicateAsync(dbSet, entities, instructions, cancellationToken).ConfigureAwait(false);
            foreach (var group in predicate)
            {
                // Same as the certificate grouper except for the Identities tag and the entry
                // type.
                var path = new DuplicateGroup<ShiftReportEntry>(ApplyOptions.Identities, group);
                eatablePathes.Add(path);
            }

            return eatablePathes;
        }
    }
}
