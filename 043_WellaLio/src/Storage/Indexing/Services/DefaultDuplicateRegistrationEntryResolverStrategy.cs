/*
 * Decides which registration entries to delete when a batch being indexed collides with stored
 * entries on a duplicate-lookup index. ResolveAsync switches on the index, casts the duplicate
 * pointers to request or response pointers, loads the matching stored entries through the shared
 * database context, and then picks one group or entry to keep. Everything else in the loaded set
 * goes on the delete list. When a removed entry has no linked partner, the partner from the
 * incoming batch is deleted too. Address indexes are handed to the inherited address resolver,
 * while identity and counter indexes use the ranking helpers further down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Services
{
    /// <summary>
    /// Registration-specific strategy whose only state is the database context used for every
    /// lookup.
    /// </summary>
    internal sealed class DefaultDuplicateRegistrationEntryResolverStrategy : DefaultDuplicateEntryResolverStrategy<RegistrationEntry>
    {
        /// <summary>
        /// Shared by both pointer-fetch helpers and by the series queries that look up sibling rows
        /// by origin UUID.
        /// </summary>
        private readonly DatabaseContext databaseContext;

        internal DefaultDuplicateRegistrationEntryResolverStrategy(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }

        /// <summary>
        /// The index decides both the pointer type the duplicates are cast to and the ranking rule
        /// used to pick survivors. The cast assumes each index only produces pointers of the
        /// matching request or response type.
        /// </summary>
        protected override async Task<DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>> ResolveAsync(IReadOnlyCollection<RegistrationEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<RegistrationEntry>> duplicateEntries, CancellationToken cancellationToken)
        {
            switch (index)
            {
                // Request-address duplicates go to the inherited address resolver. Entries are
                // compared with Equals while the Id check is skipped, and a null left side counts
                // as not equal. Only that resolver's EntriesToDelete is returned.
                case DuplicateEntryLookupIndex.RequestAddress:
                case DuplicateEntryLookupIndex.RequestOrpTypeAddress:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationRequestEntry>>();
                    var duplicates = await this.FetchRegistrationRequestsByIdAsync(requestEntryPointers, cancellationToken) .ConfigureAwait(false);

                    var requestEntries = entriesToInsert
                        .OfType<RegistrationRequestEntry>()
                        .ToReadOnlyCollection();

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(this.ResolveEntriesWithDuplicateAddress(requestEntries, duplicates, (x, y) => x?.Equals(y, skipIdCheck: true) == true).EntriesToDelete);
                }

                // Same as the request-address case, but it works on responses and compares against
                // the batch's response entries.
                case DuplicateEntryLookupIndex.ResponseAddress:
                case DuplicateEntryLookupIndex.ResponseOrpTypeAddress:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationResponseEntry>>();
                    var duplicates = await this.FetchRegistrationsByResponseIdAsync(requestEntryPointers, cancellationToken).ConfigureAwait(false);

                    var responseEntries = entriesToInsert
                        .OfType<RegistrationResponseEntry>()
                        .ToReadOnlyCollection();

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(this.ResolveEntriesWithDuplicateAddress(responseEntries, duplicates, (x, y) => x?.Equals(y, skipIdCheck: true) == true).EntriesToDelete);
                }

                case DuplicateEntryLookupIndex.RequestInternalId:
                case DuplicateEntryLookupIndex.RequestExternalId:
                case DuplicateEntryLookupIndex.RequestReceiptNumber:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationRequestEntry>>();
                    var duplicates = await this.FetchRegistrationRequestsByIdAsync(requestEntryPointers, cancellationToken).ConfigureAwait(false);

                    // Sorting by address before grouping makes each group's First() its highest
                    // address, so the group holding the single highest-address entry is kept
                    // whole. For example, addresses 5(A), 9(B) and 7(A) sort to 9B, 7A, 5A. Groups
                    // B{9} and A{7,5} rank B first, so 7A and 5A are removed. Origin UUIDs are
                    // matched case-insensitively.
                    var last = duplicates.OrderByDescending(i => i.Address).GroupBy(i => i.OriginUUID, StringComparer.OrdinalIgnoreCase).OrderByDescending(i => i.First().Address).First();
                    var except = duplicates.Except(last);
                    var entriesToRemove = new List<RegistrationEntry>(except);

                    // Lookup from request UUID to the batch's response entries. The batch must not
                    // hold two responses with the same RequestUUID, or ToDictionary throws
                    // ArgumentException.
                    var responseEntriesDictionary = entriesToInsert
                        .OfType<RegistrationResponseEntry>()
                        .ToDictionary(i => i.RequestUUID, i => i, StringComparer.OrdinalIgnoreCase);

                    foreach (var request in except)
                    {
                        // A removed request with no linked response would leave its incoming
                        // response orphaned, so that response is deleted as well.
                        if (request.Response == null && responseEntriesDictionary.TryGetValue(request.UUID, out var response))
                        {
                            entriesToRemove.Add(response);
                        }
                    }

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(entriesToRemove);
                }

                // This index has no resolution rule, and resolving it always throws.
                case DuplicateEntryLookupIndex.RequestOriginUuid:
                    {
                        throw new NotImplementedException("Resolve strategy for index RequestOriginUuid is not implemented.");
                    }

                // Keeps only the single response with the highest address, without grouping. Every
                // other loaded response is removed, together with any batch request that a
                // removed, unlinked response points to by RequestUUID.
                case DuplicateEntryLookupIndex.RequestOriginUuidIsProcessed:
                {
                    var responseEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationResponseEntry>>();
                    var duplicates = await this.FetchRegistrationsByResponseIdAsync(responseEntryPointers, cancellationToken).ConfigureAwait(false);

                    var last = duplicates
                        .OrderByDescending(i => i.Address)
                        .FirstOrDefault();

                    var except = duplicates.Except(last).ToList();
                    var entriesToRemove = new List<RegistrationEntry>(except);

                    // The request lookup is built only when something is removed, so an empty
                    // removal set skips the dictionary and its duplicate-key check.
                    if (except.Count > 0)
                    {
                        var requestEntriesDictionary = entriesToInsert
                            .OfType<RegistrationRequestEntry>()
                            .ToDictionary(i => i.UUID, i => i, StringComparer.OrdinalIgnoreCase);

                        foreach (var response in except)
                        {
                            if (response.Request == null && requestEntriesDictionary.TryGetValue(response.RequestUUID, out var request))
                            {
                                entriesToRemove.Add(request);
                            }
                        }
                    }

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(entriesToRemove);
                }

                case DuplicateEntryLookupIndex.RequestOrpInternalIdSendingCount:
                case DuplicateEntryLookupIndex.RequestOrpExternalIdSendingCount:
                case DuplicateEntryLookupIndex.RequestOrpReceiptNumberMonthYearSendingCount:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationRequestEntry>>();
                    var duplicates = await this.FetchRegistrationRequestsByIdAsync(requestEntryPointers, cancellationToken).ConfigureAwait(false);
                    
                    // The loaded duplicates are request entries, so overload resolution picks the
                    // request-ranking GetEntriesToRemove.
                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(this.GetEntriesToRemove(duplicates, entriesToInsert));
                }

                case DuplicateEntryLookupIndex.RequestUuid:
                case DuplicateEntryLookupIndex.RequestOriginUuidSendingCount:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationRequestEntry>>();
                    // Unlike the other request indexes, this one also loads stored requests that
                    // share an origin UUID with a duplicate. The whole series is ranked together,
                    // so siblings outside the collision can be removed as well.
                    var duplicates = await this.FetchRegistrationRequestSeriesByRequestIdAsync(requestEntryPointers, cancellationToken).ConfigureAwait(false);

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(this.GetEntriesToRemove(duplicates, entriesToInsert));
                }

                case DuplicateEntryLookupIndex.ResponseRequestUuid:
                {
                    var requestEntryPointers = duplicateEntries.Cast<IEntryPointer<RegistrationResponseEntry>>();
                    // Responses are loaded with their full series, meaning stored responses whose
                    // requests share an origin UUID, and are then ranked by the response overload.
                    var duplicates = await this.FetchRegistrationResponseSeriesByResponseIdAsync(requestEntryPointers, cancellationToken).ConfigureAwait(false);

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(this.GetEntriesToRemove(duplicates, entriesToInsert));
                }

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Result lists the pointed-to entries first, then their stored siblings. Entries whose Id
        /// is still default are not yet stored and add nothing to either filter. Excluding
        /// storageIds keeps the pointed rows from appearing twice. Including Response loads each
        /// sibling's linked response before it is mapped to an entry.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationRequestEntry>> FetchRegistrationRequestSeriesByRequestIdAsync(IEnumerable<IEntryPointer<RegistrationRequestEntry>> entryPointers, CancellationToken cancellationToken)
        {
            var series = new List<RegistrationRequestEntry>();

            var requestEntries = await this.FetchRegistrationRequestsByIdAsync(entryPointers, cancellationToken).ConfigureAwait(false);

            var storageIds = requestEntries.Where(i => i.Id != default).Select(i => i.Id).ToArray();
            var storageOriginUuids = requestEntries.Where(i => i.Id != default).Select(i => i.OriginUUID).ToArray();
            var seriesEntries = (await this.databaseContext.RegistrationRequests.Include(i => i.Response).Where(i => storageOriginUuids.Contains(i.OriginUUID) && !storageIds.Contains(i.Id)).ToArrayAsync(cancellationToken).ConfigureAwait(false))
                .Select(i => i.ToRegistrationRequestEntry(true)).ToArray();

            series.AddRange(requestEntries);
            series.AddRange(seriesEntries);

            return series.ToReadOnlyCollection();
        }

        private async Task<IReadOnlyCollection<RegistrationResponseEntry>> FetchRegistrationResponseSeriesByResponseIdAsync(IEnumerable<IEntryPointer<RegistrationResponseEntry>> entryPointers, CancellationToken cancellationToken)
        {
            var series = new List<RegistrationResponseEntry>();

            var responseEntries = await this.FetchRegistrationsByResponseIdAsync(entryPointers, cancellationToken).ConfigureAwait(false);

            var storageIds = responseEntries.Where(i => i.Id != default).Select(i => i.Id).ToArray();
            // Reads Request.OriginUUID, so every stored response coming from the pointer fetch
            // needs its Request populated.
            var storageOriginUuids = responseEntries.Where(i => i.Id != default).Select(i => i.Request.OriginUUID).ToArray();
            // The query mirrors the request series: it loads responses whose request has one of
            // the collected origin UUIDs and skips those already loaded by Id.
            var seriesEntries = (await this.databaseContext.RegistrationResponses.Include(i => i.Request).Where(i => storageOriginUuids.Contains(i.Request.OriginUUID) && !storageIds.Contains(i.Id)).ToArrayAsync(cancellationToken).ConfigureAwait(false))
                .Select(i => i.ToRegistrationResponseEntry(true)).ToArray();

            series.AddRange(responseEntries);
            series.AddRange(seriesEntries);

            return series.ToReadOnlyCollection();
        }

        /// <summary>
        /// Resolves each pointer through the context's request lookup, using the shared
        /// FetchEntriesAsync extension.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationRequestEntry>> FetchRegistrationRequestsByIdAsync(IEnumerable<IEntryPointer<RegistrationRequestEntry>> entryPointers, CancellationToken cancellationToken)
        {
            return await entryPointers.FetchEntriesAsync(this.databaseContext.FindRegistrationsByRequestIdAsync, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Groups requests by origin UUID using the default string comparer. Each group is ranked
        /// by the address of its highest-SendingCount entry, and the top group is kept. Example:
        /// group A holds {count 1, address 10; count 2, address 4}, giving a key of 4, and group B
        /// holds {count 1, address 8}, giving 8. B is kept and both A entries are removed. When
        /// counts tie, the stable sort takes the earlier entry.
        /// </summary>
        private IEnumerable<RegistrationEntry> GetEntriesToRemove(IEnumerable<RegistrationRequestEntry> duplicates, IReadOnlyCollection<WellaLio.Storage.Indexing.Domain.Entry> entriesToInsert)
        {
            var last = duplicates
                .GroupBy(i => i.OriginUUID)
                .OrderByDescending(i => i.OrderByDescending(entry => entry.SendingCount).First().Address)
                .FirstOrDefault();

            var except = duplicates.Except(last).ToList();
            var entriesToRemove = new List<RegistrationEntry>(except);

            if (except.Count > 0)
            {
                var responseEntriesDictionary = entriesToInsert
                    .OfType<RegistrationResponseEntry>()
                    .ToDictionary(i => i.RequestUUID, i => i, StringComparer.OrdinalIgnoreCase);

                // Any removed request still lacking a response also drags its incoming response
                // from the batch onto the delete list.
                foreach (var request in except)
                {
                    if (request.Response == null && responseEntriesDictionary.TryGetValue(request.UUID, out var response))
                    {
                        entriesToRemove.Add(response);
                    }
                }
            }

            return entriesToRemove;
        }

        /// <summary>
        /// The response counterpart groups by the linked request's origin UUID. Within a group, the
        /// top entry has the highest request SendingCount, with processed responses winning ties,
        /// and that entry's address ranks the group. The best-ranked group is kept and every other
        /// response is removed.
        /// </summary>
        private IEnumerable<RegistrationEntry> GetEntriesToRemove(IEnumerable<RegistrationResponseEntry> duplicates, IReadOnlyCollection<WellaLio.Storage.Indexing.Domain.Entry> entriesToInsert)
        {
            var last = duplicates
                .GroupBy(i => i.Request.OriginUUID)
                .OrderByDescending(i => i.OrderByDescending(entry => entry.Request.SendingCount).ThenByDescending(entry => entry.IsProcessed).First().Address)
                .FirstOrDefault();

            var except = duplicates.Except(last).ToList();
            var entriesToRemove = new List<RegistrationEntry>(except);

            if (except.Count > 0)
            {
                var requestEntriesDictionary = entriesToInsert
                    .OfType<RegistrationRequestEntry>()
                    .ToDictionary(i => i.UUID, i => i, StringComparer.OrdinalIgnoreCase);

                foreach (var response in except)
                {
                    // A removed response whose Request is null has its matching incoming request
                    // removed too, found by RequestUUID against the batch requests' UUIDs.
                    if (response.Request == null && requestEntriesDictionary.TryGetValue(response.RequestUUID, out var request))
                    {
                        entriesToRemove.Add(request);
                    }
                }
            }

            return entriesToRemove;
        }

        /// <summary>
        /// Resolves each response pointer through the context's response lookup.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationResponseEntry>> FetchRegistrationsByResponseIdAsync(IEnumerable<IEntryPointer<RegistrationResponseEntry>> entryPointers, CancellationToken cancellationToken)
        {
            return await entryPointers.FetchEntriesAsync(this.databaseContext.FindRegistrationsByResponseIdAsync, cancellationToken).ConfigureAwait(false);
        }
    }
}
