using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;
using WellaLio.Storage.Indexing.Extensions;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator
    {
        /// <summary>
        /// Requests of the batch whose internal id (per cash register) is already held by a request of another origin,
        /// in the batch or in storage.
        /// </summary>
        private static IEnumerable<IGrouping<RegistrationInternalId, EntryPointer<TEntry>>> GetEntriesWithDuplicateInternalId<TEntry>(ICollection<TEntry> entriesToInsert, IEnumerable<RegistrationInternalIdEntryContext> dataInDb, LookupDuplicatesOptions options) where TEntry : RegistrationRequestEntry
            => GetEntriesWithDuplicateKey(entriesToInsert, dataInDb,
                e => e.InternalId is null ? null : new RegistrationInternalId(e.CashRegisterCode, e.InternalId), e => e.OriginUUID,
                c => c.InternalId is null ? null : new RegistrationInternalId(c.CashRegisterCode, c.InternalId), c => c.OriginUUID, c => c.Id,
                EqualityComparer<RegistrationInternalId>.Default, options);

        /// <summary>
        /// Requests of the batch whose external id (per cash register) is already held by a request of another origin.
        /// </summary>
        private static IEnumerable<IGrouping<RegistrationExternalId, EntryPointer<TEntry>>> GetEntriesWithDuplicateExternalId<TEntry>(ICollection<TEntry> entriesToInsert, IEnumerable<RegistrationExternalIdEntryContext> dataInDb, LookupDuplicatesOptions options) where TEntry : RegistrationRequestEntry
            => GetEntriesWithDuplicateKey(entriesToInsert, dataInDb,
                e => e.ExternalId is null ? null : new RegistrationExternalId(e.CashRegisterCode, e.ExternalId), e => e.OriginUUID,
                c => c.ExternalId is null ? null : new RegistrationExternalId(c.CashRegisterCode, c.ExternalId), c => c.OriginUUID, c => c.Id,
                EqualityComparer<RegistrationExternalId>.Default, options);

        /// <summary>
        /// Receipt requests of the batch whose receipt id (cash register, year, month, number) is already held by a
        /// request of another origin.
        /// </summary>
        private static IEnumerable<IGrouping<ReceiptId, EntryPointer<ReceiptRegistrationRequestEntry>>> GetEntriesWithDuplicateReceiptNumber(IReadOnlyCollection<ReceiptRegistrationRequestEntry> entriesToInsert, IEnumerable<RegistrationReceiptNumberEntryContext> dataInDb, LookupDuplicatesOptions options)
            => GetEntriesWithDuplicateKey(entriesToInsert, dataInDb,
                e => e.GetReceiptId(), e => e.OriginUUID,
                c => new ReceiptId((ORPCode)c.CashRegisterCode, new ReceiptNumberId((Year)(int)c.ReceiptNumberYear, (Month)(int)c.ReceiptNumberMonth, (ReceiptNumber)c.ReceiptNumber)), c => c.OriginUUID, c => c.Id,
                EqualityComparer<ReceiptId>.Default, options);

        /// <summary>
        /// Requests of the batch whose UUID is already held by a request of another origin.
        /// </summary>
        private static IEnumerable<IGrouping<string, EntryPointer<TEntry>>> GetEntriesWithDuplicateRequestUuid<TEntry>(ICollection<TEntry> entriesToInsert, IEnumerable<RegistrationUuidEntryContext> dataInDb, LookupDuplicatesOptions options) where TEntry : RegistrationRequestEntry
            => GetEntriesWithDuplicateKey(entriesToInsert, dataInDb,
                e => e.UUID, e => e.OriginUUID,
                c => c.UUID, c => c.OriginUUID, c => c.Id,
                StringComparer.OrdinalIgnoreCase, options);

        /// <summary>
        /// Groups the batch entries and the stored rows by key; a group that holds a batch entry and members of more
        /// than one origin (compared ignoring case) is a duplicate. Entries without a key take no part. With
        /// StopOnFirstIssue only the first duplicate group is returned.
        /// </summary>
        private static IEnumerable<IGrouping<TKey, EntryPointer<TEntry>>> GetEntriesWithDuplicateKey<TKey, TEntry, TContext>(
            IEnumerable<TEntry> entriesToInsert, IEnumerable<TContext> dataInDb,
            Func<TEntry, TKey> entryKey, Func<TEntry, string> entryOrigin,
            Func<TContext, TKey> contextKey, Func<TContext, string> contextOrigin, Func<TContext, int> contextId,
            IEqualityComparer<TKey> comparer, LookupDuplicatesOptions options)
            where TEntry : Entry
            where TKey : class
        {
            var members = entriesToInsert
                .Select(e => (Key: entryKey(e), Origin: entryOrigin(e), Pointer: new EntryPointer<TEntry>(e), InBatch: true))
                .Concat(dataInDb.Select(c => (Key: contextKey(c), Origin: contextOrigin(c), Pointer: new EntryPointer<TEntry>(contextId(c)), InBatch: false)))
                .Where(m => m.Key != null);

            foreach (var group in members.GroupBy(m => m.Key, comparer))
            {
                if (!group.Any(m => m.InBatch) || !group.AnyDistinctBy(m => m.Origin, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                yield return new Chunk<TKey, EntryPointer<TEntry>>(group.Key, group.Select(m => m.Pointer));

                if (options.StopOnFirstIssue)
                {
                    yield break;
                }
            }
        }
    }
}
