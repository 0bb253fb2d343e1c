/*
 * Extension helpers for the storage index. They build a lookup collection from projected key/value
 * pairs and test whether a sequence holds more than one distinct value or key. They drop
 * registration entries whose request or response appears in another set, and find the highest
 * address among entries. They also resolve entry pointers: pointers already holding an entry are
 * used as they are, and the rest are fetched in one delegate call per entry type. Fetched entries
 * are written back with SetEntry, so later resolution of the same pointers skips the fetch.
 */
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Extensions
{
    static class EnumerableExtensions
    {

        #region LookupCollection

        /// <summary>
        /// Both selectors are checked before anything is built. Each source item becomes one
        /// key/value pair, and the pairs are handed to LookupCollection with the given key
        /// comparer.
        /// </summary>
        internal static LookupCollection<TKey, TElement> ToLookupCollection<TSource, TKey, TElement>(this IEnumerable<TSource> self, Func<TSource, TKey> keySelector, Func<TSource, TElement> valueSelector, IEqualityComparer<TKey> keyEqualityComparer) =>
            keySelector is null ? throw new ArgumentNullException(nameof(keySelector)) :
            valueSelector is null ? throw new ArgumentNullException(nameof(valueSelector)) :
            new LookupCollection<TKey, TElement>(self.Select(i => new KeyValuePair<TKey, TElement>(keySelector.Invoke(i), valueSelector.Invoke(i))), keyEqualityComparer);

        #endregion

        #region Helpers

        /// <summary>
        /// Every later element is compared with the first, and the method returns true at the first
        /// mismatch. For [1, 1, 2] it returns true on reaching 2. An empty or one-element sequence
        /// gives false. The source is enumerated up to three times (Any, First, Skip), so it must
        /// yield the same items on each pass.
        /// </summary>
        internal static bool AnyDistinct<TSource>(this IEnumerable<TSource> self, IEqualityComparer<TSource> comparer)
        {
            if (self.Any())
            {
                var a = self.First();
                foreach (var i in self.Skip(count: 1))
                {
                    if (!comparer.Equals(i, a))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Works like AnyDistinct but compares keys. The selector runs once for the first element
        /// and once for each later element until a key differs.
        /// </summary>
        internal static bool AnyDistinctBy<TSource, TKey>(this IEnumerable<TSource> self, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            if (self.Any())
            {
                var a = self.First();
                var aKey = keySelector.Invoke(a);
                foreach (var i in self.Skip(count: 1))
                {
                    var aKeyNext = keySelector.Invoke(i);
                    if (!comparer.Equals(aKeyNext, aKey))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Yields the entry first, then its linked counterpart if one is set. Because this is an
        /// iterator, the NotImplementedException for any other RegistrationEntry subtype is thrown
        /// only when the result is enumerated.
        /// </summary>
        public static IEnumerable<RegistrationEntry> FlattenRelationship(RegistrationEntry entry)
        {
            switch (entry)
            {
                case RegistrationRequestEntry requestEntry:
                    yield return requestEntry;
                    if (requestEntry.Response is { } response)
                        yield return response;
                    break;
                case RegistrationResponseEntry responseEntry:
                    yield return responseEntry;
                    if (responseEntry.Request is { } request)
                        yield return request;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The items and their counterparts are flattened into an array once. An entry is kept only
        /// if neither it nor its counterpart is in that array. For example, a request whose
        /// response is in items is dropped. Filtering of self stays deferred.
        /// </summary>
        internal static IEnumerable<RegistrationEntry> ExceptByRequestOrResponse(this IEnumerable<RegistrationEntry> self, IEnumerable<RegistrationEntry> items)
        {
            var flattenItems = items.SelectMany(FlattenRelationship).ToArray();

            return self.Where(entry => FlattenRelationship(entry).All(e => !flattenItems.Contains(e)));
        }

        #endregion

        #region Entry

        /// <summary>
        /// Takes the largest LastBlockAddress. An empty sequence gives 0 rather than null.
        /// </summary>
        internal static uint? GetLastReservedAddress(this IEnumerable<Entry> items) => items.Any() ? items.Select(i => i.LastBlockAddress).Max() : 0u;
        /// <summary>
        /// Builds a pointer from each entry's Address and BlocksCount and takes the maximum by the
        /// pointer's own ordering. An empty sequence gives null.
        /// </summary>
        public static Infrastructure.Storage.Core.Domain.WormMemoryPointer? GetLastMemoryPointer(this IEnumerable<Entry> items) => items.Any() ? items.Select(i => new Infrastructure.Storage.Core.Domain.WormMemoryPointer(address: i.Address, blocksCount: i.BlocksCount)).Max() : default;

        #endregion

        #region EntryPointer

        internal delegate Task<TEntry> FetchEntryByIdAsyncDelegate<TEntry>(int id, CancellationToken cancellationToken) where TEntry : Entry;

        /// <summary>
        /// A pointer that already holds its entry returns it without calling the delegate. A
        /// fetched entry is not stored back into the pointer here.
        /// </summary>
        internal static async Task<TEntry> FetchEntryAsync<TEntry>(this IEntryPointer<TEntry> entryPointer, FetchEntryByIdAsyncDelegate<TEntry> fetchDelegate, CancellationToken cancellationToken) where TEntry : Entry =>
            entryPointer.HasEntry ? entryPointer.Entry : await fetchDelegate(entryPointer.Id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);


        internal delegate Task<IReadOnlyCollection<TEntry>> FetchEntriesByIdAsyncDelegate<TEntry>(IEnumerable<int> ids, CancellationToken cancellationToken) where TEntry : Entry;

        /// <summary>
        /// Only pointers typed for TEntry are passed on; the others are dropped from the result.
        /// </summary>
        internal static async Task<IEnumerable<TEntry>> FetchEntriesAsync<TEntry>(this IEnumerable<IEntryPointer> entryPointers, FetchEntriesByIdAsyncDelegate<TEntry> fetchDelegate, CancellationToken cancellationToken) where TEntry : Entry =>
            await entryPointers.OfType<IEntryPointer<TEntry>>().FetchEntriesAsync(fetchDelegate, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        /// <summary>
        /// Runs one batch fetch per known entry type, one after another. The result is grouped by
        /// type in this fixed order, not in input order. Pointers of any other entry type are left
        /// out.
        /// </summary>
        internal static async Task<IReadOnlyCollection<Entry>> FetchEntriesAsync(this IEnumerable<IEntryPointer> entries, DatabaseContext databaseContext, CancellationToken cancellationToken)
        {
            var result = new Collection<Entry>();
            var backupsEntry = await entries.OfType<IEntryPointer<BackupEntry>>().FetchEntriesAsync(databaseContext.FindBackupsByIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(backupsEntry);
            var certificateEntries = await entries.OfType<IEntryPointer<CertificateEntry>>().FetchEntriesAsync(databaseContext.FindCertificatesByIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(certificateEntries);
            var identityEntries = await entries.OfType<IEntryPointer<IdentityEntry>>().FetchEntriesAsync(databaseContext.FindIdentitiesByIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(identityEntries);
            var requestEntries = await entries.OfType<IEntryPointer<RegistrationRequestEntry>>().FetchEntriesAsync(databaseContext.FindRegistrationsByRequestIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(requestEntries);
            var responseEntries = await entries.OfType<IEntryPointer<RegistrationResponseEntry>>().FetchEntriesAsync(databaseContext.FindRegistrationsByResponseIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(responseEntries);
            var unknownEntries = await entries.OfType<IEntryPointer<UnknownEntry>>().FetchEntriesAsync(databaseContext.FindUnknownsByIdAsync, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            result.AddRange(unknownEntries);


            return result.ToReadOnlyCollection();
        }

        internal static async Task<IReadOnlyCollection<TEntry>> FetchEntriesAsync<TEntry>(this IEnumerable<IEntryPointer<TEntry>> entryPointers, FetchEntriesByIdAsyncDelegate<TEntry> fetchDelegate, CancellationToken cancellationToken) where TEntry : Entry
        {
            var result = new List<TEntry>();

            var entryType = typeof(TEntry);
            // This filter is deferred and is enumerated twice below, once to collect ids and once
            // to build the result.
            var entryPointersAssignable = entryPointers.Where(i => entryType.IsAssignableFrom(i.EntryType));

            var nonInitializedEntryPointersAssignableIds = entryPointersAssignable.Where(i => !i.HasEntry).Select(i => i.Id).ToList();
            var newlyFetchedEntryPointers = new List<EntryPointer<TEntry>>();

            // When every pointer already holds an entry, the delegate is not called at all.
            if (nonInitializedEntryPointersAssignableIds.Count > 0)
            {
                var fetchedEntries = await fetchDelegate(nonInitializedEntryPointersAssignableIds, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                // Wrapping the fetched entries gives each one an Id to match against the pointers
                // below.
                var wrappedEntryPointers = fetchedEntries.Select(entry => new EntryPointer<TEntry>(entry)).ToList();
                newlyFetchedEntryPointers.AddRange(wrappedEntryPointers);
            }

            // Results follow the order of the pointers. A pointer whose id was not returned by the
            // fetch is skipped, so the result can be shorter than the input.
            foreach (var entryPointer in entryPointersAssignable)
            {
                if (entryPointer.HasEntry)
                {
                    result.Add(entryPointer.Entry);
                }
                else
                {
                    // This is a linear search for each pointer, so the cost grows with pointers
                    // times fetched entries.
                    var kv = newlyFetchedEntryPointers.FirstOrDefault(i => i.Id == entryPointer.Id);
                    if (kv?.Entry is { } entry)
                    {
                        // Storing the entry in the pointer lets later calls use it without
                        // fetching again.
                        entryPointer.SetEntry(entry);
                        result.Add(entry);
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
