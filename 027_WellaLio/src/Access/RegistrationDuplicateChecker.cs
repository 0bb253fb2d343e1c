/*
 * Checks a batch of registration requests and responses for duplicates, both within the batch and
 * against rows already stored through DatabaseContext. Validate first rejects any entry already
 * linked to its counterpart. It then finds responses whose request is neither in the batch nor
 * stored, and runs a fixed sequence of duplicate checks. Each check yields groups of entry handles
 * tagged with an ApplyOptions reason. When StopOnFirstIssue is set, a one-entry batch is validated
 * by the database context directly, and a larger batch stops at the first group found. The nested
 * entry and key types carry the fields that entries are grouped by.
 */
using Annotations;
using App.Printing.Storage;
using App.RegistrationSync;
using CashRegister;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using Messages;
using Microsoft.EntityFrameworkCore;
using WellaLio;
using WellaLio.i18n;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain.Entities;
using Replies;
using Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;

namespace Access
{
    internal sealed partial class RegistrationDuplicateChecker
        : IRegistrationBatchValidator,
        IBatchValidator<DocumentRecord>
    {
        /// <summary>
        /// Source of the stored RegistrationRequests and RegistrationResponses sets that every
        /// database lookup in this class reads.
        /// </summary>
        private readonly DatabaseContext databaseContext;

        internal RegistrationDuplicateChecker(DatabaseContext databaseContext)
        {
            this.databaseContext = databaseContext;
        }

        /// <summary>
        /// Entry point of the batch check. The sequence is enumerated several times here and in the
        /// helpers (Any, OfType, Count), so a lazily built sequence is evaluated once per pass. The
        /// result carries the original entries, the responses with no known request, and the
        /// duplicate groups.
        /// </summary>
        public async Task<BatchValidationResult> Validate(IEnumerable<DocumentRecord> registrationEntries, BatchValidation options, CancellationToken cancellationToken)
        {
            // IsLinked throws ArgumentOutOfRangeException for an entry that is neither a request
            // nor a response, so an unsupported type fails here before any query runs. Because
            // this check comes first, a linked entry raises NotSupportedException even when
            // options is null.
            if (registrationEntries.Any(IsLinked))
            {
                throw new NotSupportedException(ExceptionResources.thisMethodDoesNotSupportNonQueueableRequestsAndResponses);
            }
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Orphan responses are worked out before the duplicate checks, and both steps read the
            // same entries.
            var responsesWithoutRequest = await GetResponsesWithoutRequestAsync(registrationEntries, cancellationToken).ConfigureAwait(false);
            // Only StopOnFirstIssue is carried over from the caller's options into the query
            // options passed to every check.
            var queryOptions = new QueryOptions { StopOnFirstIssue = options.StopOnFirstIssue };
            var errors = await ValidateEntriesAsync(registrationEntries, queryOptions, cancellationToken).ConfigureAwait(false);

            return new BatchValidationResult(registrationEntries, responsesWithoutRequest, errors);
        }

        /// <summary>
        /// Explicit implementation for the generic validator interface, which forwards to the
        /// public Validate so both contracts share one code path and the same argument checks.
        /// </summary>
        async Task<EntryValidationResult<DocumentRecord>> IBatchValidator<DocumentRecord>.Validate(IEnumerable<DocumentRecord> registrationEntries, BatchValidation options, CancellationToken cancellationToken)
        {
            return await Validate(registrationEntries, options, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A request counts as linked when its Response is set, and a response counts as linked
        /// when its Request is set.
        /// </summary>
        private static bool IsLinked(DocumentRecord entry)
        {
            if (entry is RegistrationBase request)
            {
                return request.Response != null;
            }
            if (entry is ResponseBase response)
            {
                return response.Request != null;
            }

            throw new ArgumentOutOfRangeException(Strings.UnsupportedEntryTypeParameter());
        }

        /// <summary>
        /// Returns the batch responses whose RequestUUID matches no request in the batch and no
        /// stored request. Example: the batch holds request UUID "A" and responses pointing at "a"
        /// and "B". The case-insensitive set removes "a", which leaves "B". If "B" is stored, the
        /// result is empty.
        /// </summary>
        private async Task<IEnumerable<ResponseBase>> GetResponsesWithoutRequestAsync(IEnumerable<DocumentRecord> entries, CancellationToken cancellationToken)
        {
            var responses = entries.OfType<ResponseBase>().ToArray();
            // A batch without responses has no orphans, so the empty array is returned without
            // touching the database.
            if (responses.Length == 0)
            {
                return responses;
            }

            // Validate has already rejected linked entries, so every response reaching this point
            // has Request null. This filter therefore starts from all responses.
            var responsesWithoutRequest = responses.Where(r => r.Request == null).ToArray();
            // A batch of one entry cannot contain a matching request, so the in-batch match is
            // skipped and only the stored lookup below runs.
            if (responsesWithoutRequest.Length != 0 && entries.Count() > 1)
            {
                // Request UUIDs are compared ignoring case, so "abc" and "ABC" are treated as the
                // same request.
                var requestUuids = entries.OfType<RegistrationBase>().Select(r => r.UUID).ToHashSet(StringComparer.OrdinalIgnoreCase);
                // With no requests in the batch, every response keeps its place and goes on to the
                // database lookup.
                if (requestUuids.Count > 0)
                {
                    var missingRequestUuids = responses.Where(r => r.Request == null).Select(r => r.RequestUUID).ToHashSet(StringComparer.OrdinalIgnoreCase);
                    // Removes the UUIDs of requests present in the batch. What remains are the
                    // request UUIDs that still need to be found in storage.
                    missingRequestUuids.ExceptWith(requestUuids);
                    responsesWithoutRequest = responses.Where(r => missingRequestUuids.Contains(r.RequestUUID)).ToArray();
                }
            }

            // If every response found its request inside the batch, no query is needed.
            if (responsesWithoutRequest.Length == 0)
            {
                return responsesWithoutRequest;
            }

            var requestUuidsToFind = responsesWithoutRequest.Select(r => r.RequestUUID).ToArray();
            // Contains on the array becomes an IN list in the query, so whether case matters in
            // this match is decided by the database's comparison rules. Only UUID strings are
            // loaded, not whole rows.
            var foundRequestUuids = await databaseContext.RegistrationRequests
                .Select(r => r.UUID)
                .Where(uuid => requestUuidsToFind.Contains(uuid))
                .ToListAsync(cancellationToken).ConfigureAwait(false);

            // The in-memory comparison ignores case, so a stored UUID that differs only in case
            // still counts as found.
            responsesWithoutRequest = responsesWithoutRequest.Where(r => !foundRequestUuids.Contains(r.RequestUUID, StringComparer.OrdinalIgnoreCase)).ToArray();
            return responsesWithoutRequest;
        }

        /// <summary>
        /// Runs the checks in a fixed order: request addresses, response addresses, external id,
        /// receipt id, internal id, UUID, processed origin UUID, sending count, and response
        /// request UUID. With StopOnFirstIssue the caller sees only the first group from the
        /// earliest check that finds one, so reordering these blocks changes which reason is
        /// reported.
        /// </summary>
        private async Task<IEnumerable<EntryGroup<DocumentRecord>>> ValidateEntriesAsync(IEnumerable<DocumentRecord> entries, QueryOptions options, CancellationToken cancellationToken)
        {
            // The per-entry path runs only for a single entry with StopOnFirstIssue set. A single
            // entry without that flag goes through all the batch checks below.
            if (entries.Count() == 1 && options.StopOnFirstIssue)
            {
                var entry = entries.First();
                return await ValidateEntryAsync(entry, cancellationToken).ConfigureAwait(false);
            }

            // Entries equal under the default comparer are kept once, so the same entry listed
            // twice in the batch does not form a group with itself.
            var requests = EnumerableExtensions.DistinctWithDefaultComparer(entries.OfType<RegistrationBase>()).ToList();
            var responses = EnumerableExtensions.DistinctWithDefaultComparer(entries.OfType<ResponseBase>()).ToList();
            var errors = new List<EntryGroup<DocumentRecord>>();

            // Address duplicates among requests are looked up against the stored request set, and
            // each group found is reported as an identical request.
            var requestsWithSameAddress = await AddressIndex.FindDuplicateAddressesAsync<RegistrationBase, RegistrationRequest>(databaseContext.RegistrationRequests, requests, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in requestsWithSameAddress)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.IsIdenticalRequest, group));
                // Every check repeats this early return. With StopOnFirstIssue the error list
                // holds exactly one group when it is returned.
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            // The same address check for responses, run against the stored response set and
            // reported as an identical response.
            var responsesWithSameAddress = await AddressIndex.FindDuplicateAddressesAsync<ResponseBase, RegistrationResponse>(databaseContext.RegistrationResponses, responses, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in responsesWithSameAddress)
            {
                errors.Add(new DuplicateGroup<ResponseBase>(ApplyOptions.IsIdenticalResponse, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            var requestsWithSameExternalId = await GetExternalIdDuplicatesAsync(requests, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in requestsWithSameExternalId)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameExternalId, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            // Receipt ids exist only on ReceiptRequestEntry, so other request types are left out
            // of this check.
            var receipts = EnumerableExtensions.ToReadOnlyList(requests.OfType<ReceiptRequestEntry>());
            var receiptsWithSameReceiptId = await GetReceiptIdDuplicatesAsync(receipts, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in receiptsWithSameReceiptId)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameReceiptId, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            var requestsWithSameInternalId = await GetInternalIdDuplicatesAsync(requests, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in requestsWithSameInternalId)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameInternalId, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            var requestsWithSameUuid = await GetUuidDuplicatesAsync(requests, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in requestsWithSameUuid)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameUUID, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            // The batch path reports shared origin UUIDs only among processed responses, tagged
            // HasSameOriginUUIDProcessed. The plain HasSameOriginUUID reason appears only in the
            // single-request path.
            var processedResponsesWithSameOriginUuid = await GetResponseEntriesWithDuplicateOriginUuidIsProcessedAsync(requests, responses, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in processedResponsesWithSameOriginUuid)
            {
                errors.Add(new DuplicateGroup<ResponseBase>(ApplyOptions.HasSameOriginUUIDProcessed, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            var requestsWithSameSendingCount = await GetSendingCountDuplicatesAsync(requests, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in requestsWithSameSendingCount)
            {
                errors.Add(new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameSendingCount, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            // The last check groups responses that point at the same request UUID.
            var responsesWithSameRequestUuid = await GetRequestUuidDuplicatesAsync(responses, options, cancellationToken).ConfigureAwait(false);
            foreach (var group in responsesWithSameRequestUuid)
            {
                errors.Add(new DuplicateGroup<ResponseBase>(ApplyOptions.HasSameRequestId, group));
                if (options.StopOnFirstIssue)
                {
                    return errors;
                }
            }

            // Reaching this line means that either StopOnFirstIssue is off or no check found a
            // group. In the second case the list is empty.
            return errors;
        }

        /// <summary>
        /// Sends a single entry to the request or response validator. Through Validate, IsLinked
        /// has already thrown for any other type, so this throw is reached only by other callers.
        /// </summary>
        private async Task<IEnumerable<EntryGroup<DocumentRecord>>> ValidateEntryAsync(DocumentRecord entry, CancellationToken cancellationToken)
        {
            if (entry is RegistrationBase request)
            {
                return await ValidateRequestEntryAsync(request, cancellationToken).ConfigureAwait(false);
            }
            if (entry is ResponseBase response)
            {
                return await ValidateResponseEntryAsync(response, cancellationToken).ConfigureAwait(false);
            }

            throw new ArgumentOutOfRangeException(Strings.UnsupportedEntryToValidateParameter());
        }

        /// <summary>
        /// Yields at most one group, pairing the new request with one stored entry id. An identical
        /// request that reports no address id falls through to the HasDuplicateProperties branch.
        /// That branch picks the first match in this order: address, internal id, external id,
        /// receipt number, origin UUID. A retry request yields no group, but it throws when its
        /// retry checks report errors.
        /// </summary>
        private async Task<IEnumerable<EntryGroup<RegistrationBase>>> ValidateRequestEntryAsync(RegistrationBase requestEntryToInsert, CancellationToken cancellationToken)
        {
            var errors = new List<EntryGroup<RegistrationBase>>(1);

            // All of the matching is done by the database context, and this method only turns its
            // answer into groups.
            var identicalRequest = await databaseContext.ValidateAsync(requestEntryToInsert, cancellationToken).ConfigureAwait(false);
            if (identicalRequest.IsIdenticalRequest && identicalRequest.TryGetEntryIdWithDuplicateAddress(out var entryId))
            {
                // The handle for the incoming entry wraps the object itself, while the stored
                // match is referenced by its id.
                var entryPointer = new EntryHandle<RegistrationBase>(requestEntryToInsert);
                var error = new DuplicateGroup<RegistrationBase>(ApplyOptions.IsIdenticalRequest, new EntryIndexGroup<RegistrationBase>[]
                {
                      entryPointer,
                      new EntryHandle<RegistrationBase>(entryId)
                });
                errors.Add(error);
            }
            else if (identicalRequest.HasDuplicateProperties)
            {
                var entryPointer = new EntryHandle<RegistrationBase>(requestEntryToInsert);
                DuplicateGroup<RegistrationBase> error;
                if (identicalRequest.TryGetEntryIdWithDuplicateAddress(out entryId))
                {
                    error = new DuplicateGroup<RegistrationBase>(ApplyOptions.IsIdenticalRequest, new EntryIndexGroup<RegistrationBase>[] { entryPointer, new EntryHandle<RegistrationBase>(entryId) });
                }
                else if (identicalRequest.TryGetEntryIdWithDuplicateInternalId(out entryId))
                {
                    error = new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameInternalId, new EntryIndexGroup<RegistrationBase>[] { entryPointer, new EntryHandle<RegistrationBase>(entryId) });
                }
                else if (identicalRequest.TryGetEntryIdWithDuplicateExternalId(out entryId))
                {
                    error = new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameExternalId, new EntryIndexGroup<RegistrationBase>[] { entryPointer, new EntryHandle<RegistrationBase>(entryId) });
                }
                else if (identicalRequest.TryGetEntryIdWithDuplicateReceiptNumberId(out entryId))
                {
                    error = new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameReceiptId, new EntryIndexGroup<RegistrationBase>[] { entryPointer, new EntryHandle<RegistrationBase>(entryId) });
                }
                else if (identicalRequest.TryGetEntryIdWithDuplicateOriginUUID(out entryId))
                {
                    error = new DuplicateGroup<RegistrationBase>(ApplyOptions.HasSameOriginUUID, new EntryIndexGroup<RegistrationBase>[] { entryPointer, new EntryHandle<RegistrationBase>(entryId) });
                }
                else
                {
                    // HasDuplicateProperties without any matching entry id is treated as an
                    // inconsistent result and stops validation.
                    throw new InvalidOperationException();
                }
                errors.Add(error);
            }
            else if (identicalRequest.IsRetryRequest)
            {
                var validationErrors = identicalRequest.GetRetryValidationErrors().ToList();
                if (validationErrors.Any())
                {
                    // The exception message is the fixed prefix followed by all retry errors
                    // joined with ", ", so every failed rule is reported at once.
                    throw new StorageException("Zadany pokus o retry neprosel kontrolou: " + string.Join(", ", validationErrors));
                }
            }

            return errors;
        }

        /// <summary>
        /// Yields at most one group, and there is no retry branch for responses. An identical
        /// response is paired with the id from EntryIdWithDuplicateRequestUUID. Any other stored
        /// response with the same request UUID gives HasSameRequestId. Otherwise the list is empty.
        /// </summary>
        private async Task<IEnumerable<EntryGroup<ResponseBase>>> ValidateResponseEntryAsync(ResponseBase responseEntryToInsert, CancellationToken cancellationToken)
        {
            var errors = new List<EntryGroup<ResponseBase>>(1);

            var identicalResponse = await databaseContext.ValidateAsync(responseEntryToInsert, cancellationToken).ConfigureAwait(false);
            if (identicalResponse.IsIdenticalResponse)
            {
                var entryPointerSrc = new EntryHandle<ResponseBase>(responseEntryToInsert);
                var error = new DuplicateGroup<ResponseBase>(ApplyOptions.IsIdenticalResponse, new EntryIndexGroup<ResponseBase>[]
                {
                      entryPointerSrc,
                      new EntryHandle<ResponseBase>(identicalResponse.EntryIdWithDuplicateRequestUUID.Value)
                });
                errors.Add(error);
            }
            else if (identicalResponse.TryGetEntryIdWithDuplicateRequestUUID(out var entryId))
            {
                var entryPointerSrc = new EntryHandle<ResponseBase>(responseEntryToInsert);
                var error = new DuplicateGroup<ResponseBase>(ApplyOptions.HasSameRequestId, new EntryIndexGroup<ResponseBase>[]
                {
                      entryPointerSrc,
                      new EntryHandle<ResponseBase>(entryId)
                });
                errors.Add(error);
            }

            return errors;
        }

        /// <summary>
        /// Binds the generic internal id check to the stored request set. Grouping uses
        /// InternalIdKey, which ignores case and does not include the origin UUID.
        /// </summary>
        private Task<IEnumerable<IGrouping<InternalIdKey, EntryHandle<RegistrationBase>>>> GetInternalIdDuplicatesAsync(ICollection<RegistrationBase> requests, QueryOptions options, CancellationToken cancellationToken)
        {
            return GetInternalIdDuplicatesAsync<RegistrationBase, RegistrationRequest>(requests, databaseContext.RegistrationRequests, options, cancellationToken);
        }

        /// <summary>
        /// Binds the generic external id check to the stored request set. Grouping uses
        /// ExternalIdKey, where the external id is compared case-sensitively.
        /// </summary>
        private Task<IEnumerable<IGrouping<ExternalIdKey, EntryHandle<RegistrationBase>>>> GetExternalIdDuplicatesAsync(ICollection<RegistrationBase> requests, QueryOptions options, CancellationToken cancellationToken)
        {
            return GetExternalIdDuplicatesAsync<RegistrationBase, RegistrationRequest>(requests, databaseContext.RegistrationRequests, options, cancellationToken);
        }

        /// <summary>
        /// Binds the generic UUID check to the stored request set, with groups keyed by UUID
        /// string.
        /// </summary>
        private Task<IEnumerable<IGrouping<string, EntryHandle<RegistrationBase>>>> GetUuidDuplicatesAsync(ICollection<RegistrationBase> requests, QueryOptions options, CancellationToken cancellationToken)
        {
            return GetUuidDuplicatesAsync<RegistrationBase, RegistrationRequest>(requests, databaseContext.RegistrationRequests, options, cancellationToken);
        }

        /// <summary>
        /// Groups responses whose requests share an origin UUID. The in-batch part joins requests
        /// to responses and groups them by the request's origin. The stored part then adds rows for
        /// processed batch responses. Any origin that ends up with two or more handles becomes a
        /// group.
        /// </summary>
        private async Task<IEnumerable<IGrouping<string, EntryHandle<ResponseBase>>>> GetResponseEntriesWithDuplicateOriginUuidIsProcessedAsync(ICollection<RegistrationBase> requestEntriesToInsert, ICollection<ResponseBase> responseEntriesToInsert, QueryOptions options, CancellationToken cancellationToken)
        {
            var errors = new GroupLookup<string, EntryHandle<ResponseBase>>();

            // Without responses there is nothing to pair, so no join or query runs.
            if (!responseEntriesToInsert.Any())
            {
                return errors;
            }

            // Enumerable.Join with no comparer matches UUID to RequestUUID by ordinal,
            // case-sensitive equality. A response whose request is not in the batch produces no
            // pair, and processed state is not looked at here.
            var pairs = requestEntriesToInsert.Join(responseEntriesToInsert, r => r.UUID, r => r.RequestUUID, RegistrationPair.Create).ToArray();

            // Groups are keyed by the request's OriginUUID ignoring case. Example: requests u1 and
            // u2 both have origin "O", and responses point at u1 and u2. The group "O" then holds
            // both responses.
            var distinctErrors = QueryExtensions.ToGroupingByDictionary(pairs, r => r.Request.OriginUUID, r => new EntryHandle<ResponseBase>(r.Response), StringComparer.OrdinalIgnoreCase);
            if (options.StopOnFirstIssue)
            {
                // With StopOnFirstIssue, an in-batch group is reported on its own and the database
                // query is skipped.
                var grouping = distinctErrors.Where(e => e.Count() > 1).ToArray();
                if (grouping.Any())
                {
                    var error = grouping.First();
                    errors.AddValues(error.Key, error);
                    return errors;
                }
            }

            // Only processed responses take part. Processed responses in the batch that share a
            // RequestUUID, ignoring case, are keyed by the first of them.
            var responses = responseEntriesToInsert.Where(r => r.IsProcessed).GroupBy(r => r.RequestUUID, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            if (responses.Count > 0)
            {
                // All processed request UUIDs travel as one parameter, and its name is placed in
                // the SQL text wherever the list is needed.
                var parameter = new InClauseParameter("@requestUUIDs", responses.Keys.ToArray()).Parameter;
                // Selects stored requests whose origin UUID is shared with a stored request that
                // has a processed response and whose UUID is one of the batch keys. Table names
                // come from nameof on the context's set properties, so renaming those properties
                // changes this SQL.
                var query = $@"select r.RequestUUID, r.OriginUUID, {parameter.ParameterName} as HasBeenProcessed,
(select 1 from {nameof(DatabaseContext.RegistrationResponses)} m2 where m2.RequestUUID = r.RequestUUID) as HasResponse from {nameof(DatabaseContext.RegistrationRequests)} r
where r.OriginUUID in (select m2.OriginUUID from {nameof(DatabaseContext.RegistrationRequests)} m2 join {nameof(DatabaseContext.RegistrationResponses)} m3 on m2.RequestUUID = m3.RequestUUID
where m2.RequestUUID in ({parameter.ParameterName}) and m3.IsProcessed = 1)";
                // The raw query is mapped to a keyless result type and read without tracking, so
                // the rows are not attached to the context.
                var isProcessedWithDuplicateOriginUuid = await databaseContext.Set<DuplicateRegistrationBatchIsProcessedValidationResult>().FromSqlRaw(query, parameter).AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false);

                foreach (var item in isProcessedWithDuplicateOriginUuid)
                {
                    EntryHandle<ResponseBase> entryPointer;
                    // A row that carries a stored response id points at that stored response.
                    // Otherwise the handle points at the batch response found by the row's
                    // RequestUUID, which the dictionary matches ignoring case.
                    if (item.ResponseId.HasValue)
                    {
                        entryPointer = new EntryHandle<ResponseBase>(item.ResponseId.Value);
                    }
                    else
                    {
                        entryPointer = new EntryHandle<ResponseBase>(responses[item.RequestUUID]);
                    }
                    // Stored matches join any in-batch group with the same origin. A single stored
                    // match is enough to give a group two members once the batch response is in
                    // it.
                    distinctErrors.Add(item.OriginUUID, entryPointer);
                }
            }

            // Only origins with more than one handle are reported. An origin seen once, in the
            // batch or in storage, is not a duplicate.
            foreach (var error in distinctErrors.Where(e => e.Count() > 1))
            {
                errors.AddGroup(error);
            }

            return errors;
        }

        /// <summary>
        /// Loads Id, SendingCount and OriginUUID for every stored request with no filter, so the
        /// cost grows with the table. The list is built in memory so it can be enumerated more than
        /// once.
        /// </summary>
        private async Task<IEnumerable<SendingCountEntry>> GetSendingCountEntriesAsync(CancellationToken cancellationToken)
        {
            var entries = await databaseContext.RegistrationRequests
                .Select(r => new { r.Id, r.SendingCount, r.OriginUUID })
                .ToListAsync(cancellationToken).ConfigureAwait(false);

            return entries.Select(e => new SendingCountEntry
            {
                EntryPointer = new EntryHandle<RegistrationBase>(e.Id),
                SendingCount = e.SendingCount,
                OriginUUID = e.OriginUUID
            }).ToList();
        }

        /// <summary>
        /// Loads the id and RequestUUID of every stored response. Each stored row becomes a handle
        /// by id plus the UUID it points at.
        /// </summary>
        private async Task<IEnumerable<RequestEntry>> GetRequestEntriesAsync(CancellationToken cancellationToken)
        {
            var entries = await databaseContext.RegistrationResponses
                .Include(r => r.Request)
                .Select(r => new { r.Id, r.RequestUUID })
                .ToListAsync(cancellationToken).ConfigureAwait(false);

            return entries.Select(e => new RequestEntry
            {
                EntryPointer = new EntryHandle<ResponseBase>(e.Id),
                RequestUUID = e.RequestUUID
            }).ToList();
        }

        /// <summary>
        /// Flattened view of a request for internal id grouping. The parameterless constructor
        /// leaves every member null, while the other copies the fields from a batch entry and wraps
        /// that entry in a handle.
        /// </summary>
        private sealed class InternalIdEntry<TEntry> where TEntry : RegistrationBase
        {
            public EntryHandle<TEntry> EntryPointer { get; set; }
            public string CashRegisterCode { get; set; }
            public string InternalId { get; set; }
            public string OriginUUID { get; set; }

            public InternalIdEntry()
            {
            }

            public InternalIdEntry(TEntry entry)
            {
                EntryPointer = new EntryHandle<TEntry>(entry);
                CashRegisterCode = entry.CashRegisterCode;
                InternalId = entry.InternalId;
                OriginUUID = entry.OriginUUID;
            }
        }

        /// <summary>
        /// Overrides neither Equals nor GetHashCode, so two keys with the same values are different
        /// objects for any hashed lookup.
        /// </summary>
        private sealed class CashRegisterInternalKey
        {
            public CashRegisterInternalKey(string cashRegisterCode, string internalId, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                InternalId = internalId;
                OriginUUID = originUuid;
            }

            public string CashRegisterCode { get; }
            public string InternalId { get; }
            public string OriginUUID { get; }

            internal static CashRegisterInternalKey FromEntry(RegistrationBase entry)
            {
                return new CashRegisterInternalKey(entry.CashRegisterCode, entry.InternalId, entry.OriginUUID);
            }
        }

        /// <summary>
        /// Matches on cash register code and internal id, both ignoring case, and leaves out the
        /// origin UUID. Example: ("CR1", "abc") equals ("cr1", "ABC") whatever their origins are.
        /// </summary>
        private sealed class InternalIdKey : IEquatable<InternalIdKey>
        {
            public InternalIdKey(string cashRegisterCode, string internalId)
            {
                CashRegisterCode = cashRegisterCode;
                InternalId = internalId;
            }

            public string CashRegisterCode { get; }
            public string InternalId { get; }

            public override int GetHashCode()
            {
                // Both hashes use the same ignore-case comparer as Equals, so keys that are equal
                // always hash the same.
                return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(CashRegisterCode), StringComparer.OrdinalIgnoreCase.GetHashCode(InternalId));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as InternalIdKey);
            }

            public bool Equals(InternalIdKey other)
            {
                return other != null
                    && string.Equals(CashRegisterCode, other.CashRegisterCode, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(InternalId, other.InternalId, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Flattened view of a request for external id grouping. It is built either empty or copied
        /// from a batch entry, with a handle to that entry.
        /// </summary>
        private sealed class ExternalIdEntry<TEntry> where TEntry : RegistrationBase
        {
            public EntryHandle<TEntry> EntryPointer { get; set; }
            public string CashRegisterCode { get; set; }
            public string ExternalId { get; set; }
            public string OriginUUID { get; set; }

            public ExternalIdEntry()
            {
            }

            public ExternalIdEntry(TEntry entry)
            {
                EntryPointer = new EntryHandle<TEntry>(entry);
                CashRegisterCode = entry.CashRegisterCode;
                ExternalId = entry.ExternalId;
                OriginUUID = entry.OriginUUID;
            }
        }

        /// <summary>
        /// Like CashRegisterInternalKey, this type compares by reference because it overrides no
        /// equality members.
        /// </summary>
        private sealed class ExternalIdSource
        {
            public ExternalIdSource(string cashRegisterCode, string externalId, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                ExternalId = externalId;
                OriginUUID = originUuid;
            }

            public string CashRegisterCode { get; }
            public string ExternalId { get; }
            public string OriginUUID { get; }

            internal static ExternalIdSource FromEntry(RegistrationBase entry)
            {
                return new ExternalIdSource(entry.CashRegisterCode, entry.ExternalId, entry.OriginUUID);
            }
        }

        /// <summary>
        /// The cash register code is compared ignoring case, but the external id is compared
        /// ordinally. Example: ("CR1", "Ab") equals ("cr1", "Ab") but not ("CR1", "ab").
        /// </summary>
        internal sealed class ExternalIdKey : IEquatable<ExternalIdKey>
        {
            public ExternalIdKey(string cashRegisterCode, string externalId)
            {
                CashRegisterCode = cashRegisterCode;
                ExternalId = externalId;
            }

            public string CashRegisterCode { get; }
            public string ExternalId { get; }

            public override int GetHashCode()
            {
                // Each part is hashed with the comparer that Equals uses for it, which keeps the
                // hash consistent with equality.
                return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(CashRegisterCode), StringComparer.Ordinal.GetHashCode(ExternalId));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ExternalIdKey);
            }

            public bool Equals(ExternalIdKey other)
            {
                return other != null
                    && string.Equals(CashRegisterCode, other.CashRegisterCode, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(ExternalId, other.ExternalId, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Receipt fields copied from a ReceiptRequestEntry: register code, number, month, year and
        /// origin. The handle is typed to the receipt entry itself.
        /// </summary>
        private sealed class ReceiptNumberEntry
        {
            public EntryHandle<ReceiptRequestEntry> EntryPointer { get; set; }
            public string CashRegisterCode { get; set; }
            public uint ReceiptNumber { get; set; }
            public byte ReceiptNumberMonth { get; set; }
            public ushort ReceiptNumberYear { get; set; }
            public string OriginUUID { get; set; }

            internal ReceiptNumberEntry()
            {
            }

            internal ReceiptNumberEntry(ReceiptRequestEntry entry)
            {
                EntryPointer = new EntryHandle<ReceiptRequestEntry>(entry);
                CashRegisterCode = entry.CashRegisterCode;
                ReceiptNumber = entry.ReceiptNumber;
                ReceiptNumberMonth = entry.ReceiptNumberMonth;
                ReceiptNumberYear = entry.ReceiptNumberYear;
                OriginUUID = entry.OriginUUID;
            }
        }

        /// <summary>
        /// Number, month and year can be set after construction, while the register code and origin
        /// cannot. Equality is by reference because no equality members are overridden.
        /// </summary>
        private sealed class ReceiptNumberKey
        {
            public ReceiptNumberKey(string cashRegisterCode, uint receiptNumber, byte receiptMonth, ushort receiptYear, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                ReceiptNumber = receiptNumber;
                ReceiptMonth = receiptMonth;
                ReceiptYear = receiptYear;
                OriginUUID = originUuid;
            }

            public string CashRegisterCode { get; }
            public uint ReceiptNumber { get; set; }
            public byte ReceiptMonth { get; set; }
            public ushort ReceiptYear { get; set; }
            public string OriginUUID { get; }

            internal static ReceiptNumberKey FromEntry(ReceiptRequestEntry entry)
            {
                return new ReceiptNumberKey(entry.CashRegisterCode, entry.ReceiptNumber, entry.ReceiptNumberMonth, entry.ReceiptNumberYear, entry.OriginUUID);
            }

            /// <summary>
            /// Builds the same key shape from a flattened receipt entry, so batch entries and
            /// flattened entries produce matching fields.
            /// </summary>
            internal static ReceiptNumberKey FromEntry(ReceiptNumberEntry entry)
            {
                return new ReceiptNumberKey(entry.CashRegisterCode, entry.ReceiptNumber, entry.ReceiptNumberMonth, entry.ReceiptNumberYear, entry.OriginUUID);
            }
        }

        /// <summary>
        /// Flattened view for UUID grouping, holding the handle, the UUID and the origin UUID.
        /// </summary>
        private sealed class UuidEntry<TEntry> where TEntry : RegistrationBase
        {
            public EntryHandle<TEntry> EntryPointer { get; set; }
            public string Uuid { get; set; }
            public string OriginUUID { get; set; }

            public UuidEntry()
            {
            }

            public UuidEntry(TEntry entry)
            {
                EntryPointer = new EntryHandle<TEntry>(entry);
                Uuid = entry.UUID;
                OriginUUID = entry.OriginUUID;
            }
        }

        /// <summary>
        /// Holds a UUID with its origin. Equality is by reference because no equality members are
        /// overridden.
        /// </summary>
        private sealed class UuidKey
        {
            public UuidKey(string uuid, string originUuid)
            {
                UUID = uuid;
                OriginUUID = originUuid;
            }

            public string UUID { get; }
            public string OriginUUID { get; }
        }

        /// <summary>
        /// Flattened view for sending count grouping. GetSendingCountEntriesAsync fills it from
        /// stored rows through the initializer, and the other constructor fills it from a batch
        /// entry.
        /// </summary>
        private sealed class SendingCountEntry
        {
            public EntryHandle<RegistrationBase> EntryPointer { get; set; }
            public uint SendingCount { get; set; }
            public string OriginUUID { get; set; }

            internal SendingCountEntry()
            {
            }

            internal SendingCountEntry(RegistrationBase entry)
            {
                EntryPointer = new EntryHandle<RegistrationBase>(entry);
                SendingCount = entry.SendingCount;
                OriginUUID = entry.OriginUUID;
            }
        }

        /// <summary>
        /// Equal when the sending counts match and the origin UUIDs match ignoring case. Example:
        /// (3, "ab") equals (3, "AB"), but not (4, "ab").
        /// </summary>
        private sealed class SendingCountPair : IEquatable<SendingCountPair>
        {
            public SendingCountPair(uint sendingCount, string originUuid)
            {
                SendingCount = sendingCount;
                OriginUUID = originUuid;
            }

            public uint SendingCount { get; }
            public string OriginUUID { get; }

            internal static SendingCountPair FromEntry(RegistrationBase entry)
            {
                return new SendingCountPair(entry.SendingCount, entry.OriginUUID);
            }

            public override int GetHashCode()
            {
                var hash = default(HashCode);
                hash.Add(SendingCount);
                // Adding the origin with the ignore-case comparer keeps hashing in line with
                // Equals.
                hash.Add(OriginUUID, StringComparer.OrdinalIgnoreCase);
                return hash.ToHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as SendingCountPair);
            }

            public bool Equals(SendingCountPair other)
            {
                return other != null
                    && SendingCount == other.SendingCount
                    && string.Equals(OriginUUID, other.OriginUUID, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Uses the same equality as SendingCountPair, with the hash built through
        /// HashCode.Combine.
        /// </summary>
        private sealed class SendingCountKey : IEquatable<SendingCountKey>
        {
            public SendingCountKey(uint sendingCount, string originUuid)
            {
                SendingCount = sendingCount;
                OriginUUID = originUuid;
            }

            public uint SendingCount { get; }
            public string OriginUUID { get; }

            public override int GetHashCode()
            {
                return HashCode.Combine(SendingCount, StringComparer.OrdinalIgnoreCase.GetHashCode(OriginUUID));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as SendingCountKey);
            }

            public bool Equals(SendingCountKey other)
            {
                return other != null
                    && SendingCount == other.SendingCount
                    && StringComparer.OrdinalIgnoreCase.Equals(OriginUUID, other.OriginUUID);
            }
        }

        /// <summary>
        /// Flattened view of a response for request UUID grouping, holding the handle and the UUID
        /// it points at.
        /// </summary>
        private sealed class RequestEntry
        {
            public EntryHandle<ResponseBase> EntryPointer { get; set; }
            public string RequestUUID { get; set; }

            internal RequestEntry()
            {
            }

            internal RequestEntry(ResponseBase entry)
            {
                EntryPointer = new EntryHandle<ResponseBase>(entry);
                RequestUUID = entry.RequestUUID;
            }
        }

        /// <summary>
        /// Single-field key that matches request UUIDs ignoring case, so "ABC" and "abc" fall into
        /// one group.
        /// </summary>
        private sealed class RequestUuidKey : IEquatable<RequestUuidKey>
        {
            public RequestUuidKey(string requestUuid)
            {
                RequestUUID = requestUuid;
            }

            public string RequestUUID { get; }

            internal static RequestUuidKey FromEntry(ResponseBase entry)
            {
                return new RequestUuidKey(entry.RequestUUID);
            }

            internal static RequestUuidKey FromEntry(RequestEntry entry)
            {
                return new RequestUuidKey(entry.RequestUUID);
            }

            public override int GetHashCode()
            {
                var hash = default(HashCode);
                hash.Add(RequestUUID, StringComparer.OrdinalIgnoreCase);
                return hash.ToHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RequestUuidKey);
            }

            public bool Equals(RequestUuidKey other)
            {
                return other != null
                    && string.Equals(RequestUUID, other.RequestUUID, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Id, request UUID and processed flag of a response.
        /// </summary>
        private sealed class ResponseStatusRecord
        {
            public int Id { get; set; }
            public string RequestUUID { get; set; }
            public bool? IsProcessed { get; set; }

            internal static ResponseStatusRecord FromEntry(ResponseBase entry)
            {
                // The flag is set to true or null and never to false, so an unprocessed response
                // carries null.
                return new ResponseStatusRecord
                {
                    Id = entry.Id,
                    RequestUUID = entry.RequestUUID,
                    IsProcessed = entry.IsProcessed ? true : (bool?)null
                };
            }

            public ResponseStatusRecord()
            {
            }
        }

        /// <summary>
        /// Equality is by reference because no equality members are overridden.
        /// </summary>
        private sealed class ResponseStatusKey
        {
            public ResponseStatusKey(string requestUuid, bool? isProcessed)
            {
                RequestUUID = requestUuid;
                IsProcessed = isProcessed;
            }

            public string RequestUUID { get; }
            public bool? IsProcessed { get; }

            /// <summary>
            /// From a response entry the flag is copied as it is, so false stays false. A record
            /// built through ResponseStatusRecord.FromEntry holds true or null instead.
            /// </summary>
            internal static ResponseStatusKey FromEntry(ResponseBase entry)
            {
                return new ResponseStatusKey(entry.RequestUUID, entry.IsProcessed);
            }

            internal static ResponseStatusKey FromEntry(ResponseStatusRecord entry)
            {
                return new ResponseStatusKey(entry.RequestUUID, entry.IsProcessed);
            }
        }

        /// <summary>
        /// Pairs an equatable key with a handle to a stored entry type, which lets generic grouping
        /// code read both without knowing the concrete entry.
        /// </summary>
        internal interface IKeyedEntry<TKey, TEntry>
            where TKey : IEquatable<TKey>
            where TEntry : StorageEntry
        {
            TKey Key { get; }
            EntryIndexGroup<TEntry> EntryPointer { get; }
        }
    }
}
