/*
 * Works out which stored registration request and response records to delete during
 * reconciliation, based on an ApplyOptions strategy. ApplyEntriesAsync loads the target entries
 * through the DatabaseContext. For most strategies it then lets TryGetTrivialResult answer first,
 * keeps one entry or one origin group, and marks the rest for deletion. When a deleted entry has
 * no linked counterpart, the matching counterpart among the source entries is deleted too. The
 * helpers widen the candidate set with database rows that share an origin UUID, and attach missing
 * requests to responses before grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using CashRegister;
using CollectionExtensions;
using ConflictResolution;
using Exchange;
using Microsoft.EntityFrameworkCore;
using WellaLio;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync
{
    /// <summary>
    /// Resolver whose methods only query the context; every decision is returned as the deletion
    /// list inside an OperationResult.
    /// </summary>
    internal sealed class RegistrationReconciler : EntryResolverBase<DocumentRecord>
    {
        /// <summary>
        /// Shared by the Find helpers, through method-group delegates, and by the direct queries
        /// for related rows.
        /// </summary>
        private readonly DatabaseContext _context;

        internal RegistrationReconciler(DatabaseContext context)
        {
            _context = context;
        }

        protected override async Task<OperationResult<DocumentRecord>> ApplyEntriesAsync(
            IReadOnlyCollection<DocumentRecord> sourceEntries,
            ApplyOptions strategy,
            IReadOnlyCollection<EntryIndexGroup<DocumentRecord>> targetEntriesToClean,
            CancellationToken cancellationToken)
        {
            // Each group in targetEntriesToClean must really be of the cast group type; Cast is
            // lazy, so a mismatch throws InvalidCastException only once the helper enumerates it.
            switch (strategy)
            {
                // Source and target requests are paired with the strict (true) form of IsSameAs,
                // and a null source never matches; only the EntriesToDelete part of the comparison
                // is kept.
                case ApplyOptions.RegistrationRequestsOnly:
                case ApplyOptions.RegistrationRequestsReplaced:
                {
                    IReadOnlyCollection<RegistrationBase> targetRequests = await FindRegistrationRequestsAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<RegistrationBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    var sourceRequests = sourceEntries.OfType<RegistrationBase>().ToReadOnlyCollection();

                    return new OperationResult<DocumentRecord>(
                        CompareEntries<RegistrationBase>(sourceRequests, targetRequests, (source, target) => source?.IsSameAs(target, true) ?? false).EntriesToDelete);
                }

                // Same as the request branch, but responses are paired with IsResponseEqual in its
                // strict form.
                case ApplyOptions.RegistrationResponsesOnly:
                case ApplyOptions.RegistrationResponsesReplaced:
                {
                    IReadOnlyCollection<ResponseBase> targetResponses = await FindRegistrationResponsesAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<ResponseBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    var sourceResponses = sourceEntries.OfType<ResponseBase>().ToReadOnlyCollection();

                    return new OperationResult<DocumentRecord>(
                        CompareEntries<ResponseBase>(sourceResponses, targetResponses, (source, target) => source?.IsResponseEqual(target, true) ?? false).EntriesToDelete);
                }

                case ApplyOptions.RequestsFirst:
                case ApplyOptions.RequestsFirstInserted:
                case ApplyOptions.RequestsFirstUpdated:
                {
                    IReadOnlyCollection<RegistrationBase> requests = await FindRegistrationRequestsAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<RegistrationBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    // If TryGetTrivialResult supplies a result, it is returned as is and no
                    // grouping happens.
                    if (TryGetTrivialResult<DocumentRecord, RegistrationBase>(sourceEntries, requests, out OperationResult<DocumentRecord> trivialResult))
                    {
                        return trivialResult;
                    }

                    // Sorting by Address before grouping matters: GroupBy keeps element order
                    // inside each group, so group.First() is that group's highest Address.
                    // Example: origin X has Addresses 5 and 9 and origin Y has 7; the groups rank
                    // X (9) above Y (7), so X is kept and Y's request is deleted. Origins
                    // differing only in case form one group, and First throws if no requests
                    // remain.
                    IGrouping<string, RegistrationBase> keptGroup = requests
                        .OrderByDescending(item => item.Address)
                        .GroupBy(item => item.OriginUUID, StringComparer.OrdinalIgnoreCase)
                        .OrderByDescending(group => group.First().Address)
                        .First();

                    // Except compares with RegistrationBase's own equality and yields distinct
                    // items. The query is lazy, so it runs once to fill the list and again for the
                    // loop below.
                    IEnumerable<RegistrationBase> requestsToDelete = requests.Except(keptGroup);
                    List<DocumentRecord> entriesToDelete = new List<DocumentRecord>(requestsToDelete);

                    // ToDictionary throws ArgumentException if two source responses share a
                    // RequestUUID, ignoring case.
                    Dictionary<string, ResponseBase> sourceResponses = sourceEntries
                        .OfType<ResponseBase>()
                        .ToDictionary(item => item.RequestUUID, item => item, StringComparer.OrdinalIgnoreCase);

                    foreach (RegistrationBase request in requestsToDelete)
                    {
                        // Only a deleted request with no loaded Response pulls its answering
                        // source response into the deletion list.
                        if (request.Response == null && sourceResponses.TryGetValue(request.UUID, out ResponseBase response))
                        {
                            entriesToDelete.Add(response);
                        }
                    }

                    return new OperationResult<DocumentRecord>(entriesToDelete);
                }

                case ApplyOptions.ResponsesFirst:
                {
                    IReadOnlyCollection<ResponseBase> responses = await FindRegistrationResponsesAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<ResponseBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    if (TryGetTrivialResult<DocumentRecord, ResponseBase>(sourceEntries, responses, out OperationResult<DocumentRecord> trivialResult))
                    {
                        return trivialResult;
                    }

                    // Only the single response with the highest Address survives; FirstOrDefault
                    // yields null for an empty list.
                    ResponseBase keptResponse = responses.OrderByDescending(item => item.Address).FirstOrDefault();
                    List<ResponseBase> responsesToDelete = EnumerableExtensions.ExceptItem(responses, keptResponse).ToList();
                    List<DocumentRecord> entriesToDelete = new List<DocumentRecord>(responsesToDelete);

                    // The dictionary is built only when something is deleted, so duplicate UUIDs
                    // among source requests throw only in that case.
                    if (responsesToDelete.Count > 0)
                    {
                        Dictionary<string, RegistrationBase> sourceRequests = sourceEntries
                            .OfType<RegistrationBase>()
                            .ToDictionary(item => item.UUID, item => item, StringComparer.OrdinalIgnoreCase);

                        foreach (ResponseBase response in responsesToDelete)
                        {
                            if (response.Request == null && sourceRequests.TryGetValue(response.RequestUUID, out RegistrationBase request))
                            {
                                entriesToDelete.Add(request);
                            }
                        }
                    }

                    return new OperationResult<DocumentRecord>(entriesToDelete);
                }

                // Considers only the requests found for the target groups; the by-origin branch
                // below first adds database rows from the same origins.
                case ApplyOptions.RequestsLatest:
                case ApplyOptions.RequestsLatestInserted:
                case ApplyOptions.RequestsLatestUpdated:
                {
                    IReadOnlyCollection<RegistrationBase> requests = await FindRegistrationRequestsAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<RegistrationBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    if (TryGetTrivialResult<DocumentRecord, RegistrationBase>(sourceEntries, requests, out OperationResult<DocumentRecord> trivialResult))
                    {
                        return trivialResult;
                    }

                    return new OperationResult<DocumentRecord>(GetRequestEntriesToDelete(requests, sourceEntries));
                }

                case ApplyOptions.RequestsByOrigin:
                case ApplyOptions.RequestsByOriginReplaced:
                {
                    IReadOnlyCollection<RegistrationBase> requests = await LoadRegistrationRequestsAsync(
                        targetEntriesToClean.Cast<EntryIndexGroup<RegistrationBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    if (TryGetTrivialResult<DocumentRecord, RegistrationBase>(sourceEntries, requests, out OperationResult<DocumentRecord> trivialResult))
                    {
                        return trivialResult;
                    }

                    return new OperationResult<DocumentRecord>(GetRequestEntriesToDelete(requests, sourceEntries));
                }

                // Responses first get their requests attached, because GetResponseEntriesToDelete
                // groups by Request.OriginUUID.
                case ApplyOptions.RegistrationResponsesForRequests:
                {
                    IReadOnlyCollection<ResponseBase> responses = await MatchRegistrationResponsesAsync(
                        sourceEntries.OfType<RegistrationBase>(),
                        targetEntriesToClean.Cast<EntryIndexGroup<ResponseBase>>(),
                        cancellationToken).ConfigureAwait(false);

                    if (TryGetTrivialResult<DocumentRecord, ResponseBase>(sourceEntries, responses, out OperationResult<DocumentRecord> trivialResult))
                    {
                        return trivialResult;
                    }

                    return new OperationResult<DocumentRecord>(GetResponseEntriesToDelete(responses, sourceEntries));
                }

                default:
                    // Any strategy not listed above is rejected.
                    throw new ArgumentOutOfRangeException(nameof(strategy));
            }
        }

        /// <summary>
        /// Returns the found requests followed by every other stored request that shares an origin
        /// UUID with one of them. This lets whole origin groups be compared, not only the indexed
        /// entries.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationBase>> LoadRegistrationRequestsAsync(
            IEnumerable<EntryIndexGroup<RegistrationBase>> entries,
            CancellationToken cancellationToken)
        {
            List<RegistrationBase> result = new List<RegistrationBase>();

            IReadOnlyCollection<RegistrationBase> requests = await FindRegistrationRequestsAsync(entries, cancellationToken).ConfigureAwait(false);

            // Entries whose Id is 0 add neither an id nor an origin, so they never pull in related
            // rows.
            int[] ids = requests.Where(item => item.Id != 0).Select(item => item.Id).ToArray();

            string[] originUUIDs = requests
                .Where(item => item.Id != 0).Select(item => item.OriginUUID)
                .ToArray();

            // Excluding the known ids keeps a row from appearing twice, and Include loads Response
            // so the later request.Response checks see it.
            RegistrationBase[] relatedRequests = (await _context.RegistrationRequests
                .Include(item => item.Response)
                .Where(item => originUUIDs.Contains(item.OriginUUID) && !ids.Contains(item.Id))
                .ToArrayAsync(cancellationToken).ConfigureAwait(false))
                .Select(item => item.ToRegistrationRequestEntry(true))
                .ToArray();

            result.AddRange(requests);
            result.AddRange(relatedRequests);

            return result.ToReadOnlyCollection();
        }

        /// <summary>
        /// Gives each response that lacks a Request one found in the source, the target groups or
        /// the database, then appends stored responses whose requests share an origin. An
        /// unresolvable response aborts the whole call with an exception.
        /// </summary>
        private async Task<IReadOnlyCollection<ResponseBase>> MatchRegistrationResponsesAsync(
            IEnumerable<RegistrationBase> sourceRequests,
            IEnumerable<EntryIndexGroup<ResponseBase>> entries,
            CancellationToken cancellationToken)
        {
            List<ResponseBase> result = new List<ResponseBase>();

            IReadOnlyCollection<ResponseBase> responses = await FindRegistrationResponsesAsync(entries, cancellationToken).ConfigureAwait(false);

            int[] ids = responses.Where(item => item.Id != 0).Select(item => item.Id).ToArray();

            // ToList is needed: the loop sets Request on these items, so a lazy Where would yield
            // nothing when enumerated again at the end.
            IEnumerable<ResponseBase> responsesWithoutRequest = responses.Where(item => item.Request == null).ToList();

            foreach (ResponseBase response in responsesWithoutRequest)
            {
                // Lookup order: source requests by UUID, then a group entry whose request answers
                // the same RequestUUID. Both comparisons ignore case.
                RegistrationBase request = sourceRequests.FirstOrDefault(item => StringComparer.OrdinalIgnoreCase.Equals(item.UUID, response.RequestUUID))
                    ?? entries.FirstOrDefault(item => item.Entry != null && item.Entry.Request != null
                        && StringComparer.OrdinalIgnoreCase.Equals(item.Entry.RequestUUID, response.RequestUUID))?.Entry.Request;

                if (request == null)
                {
                    // This query uses plain equality, so whether case matters depends on the
                    // database collation.
                    request = (await _context.RegistrationRequests
                        .FirstOrDefaultAsync(item => item.UUID == response.RequestUUID, cancellationToken)
                        .ConfigureAwait(false))?.ToRegistrationRequestEntry(false);
                }

                if (request == null)
                {
                    throw new InvalidOperationException($"Registration response entry {response.RequestUUID} has no respective request entry");
                }

                response.Request = request;
            }

            // Every response now has a Request, so reading OriginUUID cannot hit null; only
            // entries with a non-zero Id contribute origins.
            string[] originUUIDs = responses
                .Where(item => item.Id != 0).Select(item => item.Request.OriginUUID)
                .ToArray();

            // Related responses come with their Request included, since grouping later needs
            // Request.OriginUUID on them too.
            ResponseBase[] relatedResponses = (await _context.RegistrationResponses
                .Include(item => item.Request)
                .Where(item => originUUIDs.Contains(item.Request.OriginUUID) && !ids.Contains(item.Id))
                .ToArrayAsync(cancellationToken).ConfigureAwait(false))
                .Select(item => item.ToRegistrationResponseEntry(true))
                .ToArray();

            result.AddRange(responses);
            result.AddRange(relatedResponses);

            // EnumerateMessages runs only on the responses whose request was attached here, after
            // the result list is built.
            responsesWithoutRequest.ForEach(item => QueryExtensions.EnumerateMessages(item));

            return result.ToReadOnlyCollection();
        }

        /// <summary>
        /// Wraps the context's lookup method in an EntriesLoader delegate and lets
        /// QueryExtensions.FindAllAsync resolve all groups with it.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationBase>> FindRegistrationRequestsAsync(
            IEnumerable<EntryIndexGroup<RegistrationBase>> entries,
            CancellationToken cancellationToken)
        {
            return await QueryExtensions.FindAllAsync<RegistrationBase>(
                entries,
                new QueryExtensions.EntriesLoader<RegistrationBase>(_context.FindRegistrationsByRequestIdAsync),
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps one origin group and deletes every other request, plus the orphaned source
        /// responses answering them. Example: group A holds (SendingCount 3, Address 10) and (1,
        /// 50), and group B holds (2, 20). A ranks by Address 10 and B by 20, so B is kept and both
        /// A requests are deleted. Unlike the RequestsFirst branch, origins are grouped
        /// case-sensitively.
        /// </summary>
        private IEnumerable<DocumentRecord> GetRequestEntriesToDelete(IEnumerable<RegistrationBase> requests, IReadOnlyCollection<StorageEntry> sourceEntries)
        {
            // Within a group, the item with the highest SendingCount sets the group's rank.
            // OrderByDescending is stable, so ties keep their input order.
            IGrouping<string, RegistrationBase> keptGroup = requests
                .GroupBy(item => item.OriginUUID)
                .OrderByDescending(group => group.OrderByDescending(item => item.SendingCount).First().Address)
                .FirstOrDefault();

            List<RegistrationBase> requestsToDelete = requests.Except(keptGroup).ToList();
            List<DocumentRecord> entriesToDelete = new List<DocumentRecord>(requestsToDelete);

            // The source-response dictionary, and its duplicate-key exception, is built only when
            // at least one request is deleted.
            if (requestsToDelete.Count > 0)
            {
                Dictionary<string, ResponseBase> sourceResponses = sourceEntries
                    .OfType<ResponseBase>()
                    .ToDictionary(item => item.RequestUUID, item => item, StringComparer.OrdinalIgnoreCase);

                foreach (RegistrationBase request in requestsToDelete)
                {
                    if (request.Response == null && sourceResponses.TryGetValue(request.UUID, out ResponseBase response))
                    {
                        entriesToDelete.Add(response);
                    }
                }
            }

            return entriesToDelete;
        }

        /// <summary>
        /// Mirror of GetRequestEntriesToDelete for responses. Groups are ranked by the Address of
        /// the response whose request has the highest SendingCount, and IsProcessed responses win
        /// ties. Example: equal counts 2 and 2, with only the second processed, means the second
        /// response's Address decides.
        /// </summary>
        private IEnumerable<DocumentRecord> GetResponseEntriesToDelete(IEnumerable<ResponseBase> responses, IReadOnlyCollection<StorageEntry> sourceEntries)
        {
            // Every response must carry a Request here, or the key selector throws
            // NullReferenceException.
            IGrouping<string, ResponseBase> keptGroup = responses
                .GroupBy(item => item.Request.OriginUUID)
                .OrderByDescending(group => group
                    .OrderByDescending(item => item.Request.SendingCount)
                    .ThenByDescending(item => item.IsProcessed)
                    .First().Address)
                .FirstOrDefault();

            List<ResponseBase> responsesToDelete = responses.Except(keptGroup).ToList();
            List<DocumentRecord> entriesToDelete = new List<DocumentRecord>(responsesToDelete);

            if (responsesToDelete.Count > 0)
            {
                Dictionary<string, RegistrationBase> sourceRequests = sourceEntries
                    .OfType<RegistrationBase>()
                    .ToDictionary(item => item.UUID, item => item, StringComparer.OrdinalIgnoreCase);

                foreach (ResponseBase response in responsesToDelete)
                {
                    // A source request is added only for a deleted response with no attached
                    // Request.
                    if (response.Request == null && sourceRequests.TryGetValue(response.RequestUUID, out RegistrationBase request))
                    {
                        entriesToDelete.Add(request);
                    }
                }
            }

            return entriesToDelete;
        }

        /// <summary>
        /// Same as FindRegistrationRequestsAsync, but loads through the context's response lookup.
        /// </summary>
        private async Task<IReadOnlyCollection<ResponseBase>> FindRegistrationResponsesAsync(
            IEnumerable<EntryIndexGroup<ResponseBase>> entries,
            CancellationToken cancellationToken)
        {
            return await QueryExtensions.FindAllAsync<ResponseBase>(
                entries,
                new QueryExtensions.EntriesLoader<ResponseBase>(_context.FindRegistrationsByResponseIdAsync),
                cancellationToken).ConfigureAwait(false);
        }
    }
}
