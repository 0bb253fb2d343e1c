/*
 * Finds duplicate registration entries in a batch about to be inserted, checking the batch against
 * itself and against rows already stored through the context. Each of the three lookups groups
 * pointers to offending entries under a shared key: a request's OriginUUID for processed
 * responses, a request's SendingCount with OriginUUID, or a response's RequestUUID. A pointer
 * refers either to an entry object in the batch or to the Id of a stored row, so one group can mix
 * both. With StopOnFirstIssue set, each lookup returns its first in-batch duplicate group before
 * querying stored data. The nested key types supply the case-insensitive or mixed equality these
 * groupings rely on.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator : IInsertBatchRegistrationEntryValidator, IInsertBatchEntryValidator<RegistrationEntry>
    {

        /// <summary>
        /// Groups responses by the OriginUUID of their request and reports every OriginUUID that
        /// ends up with more than one response, counting batch responses and stored ones, with
        /// stored rows found through processed batch responses.
        /// </summary>
        private async Task<IEnumerable<IGrouping<string, EntryPointer<RegistrationResponseEntry>>>> GetResponseEntriesWithDuplicateOriginUuidIsProcessedAsync(ICollection<RegistrationRequestEntry> requestEntriesToInsert, ICollection<RegistrationResponseEntry> responseEntriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            LookupCollection<string, EntryPointer<RegistrationResponseEntry>> result = new LookupCollection<string, EntryPointer<RegistrationResponseEntry>>();

            // With no responses there is nothing to pair, so the empty result is returned before
            // any query.
            if (!responseEntriesToInsert.Any())
            {
                return result;
            }

            // Join uses default string equality, so a request UUID matches a response RequestUUID
            // only with the same casing; responses whose request is not in the batch are dropped
            // here.
            RegistrationEntryExchange[] requestResponseExchanges = requestEntriesToInsert.Join(responseEntriesToInsert, req => req.UUID, res => res.RequestUUID, RegistrationEntryExchange.Create).ToArray();

            // Keys compare OriginUUID ignoring case, and each pointer refers to the batch response
            // object, not to its request.
            LookupCollection<string, EntryPointer<RegistrationResponseEntry>> processedRequestBatches = requestResponseExchanges.ToLookupCollection(i => i.Request.OriginUUID, i => new EntryPointer<RegistrationResponseEntry>(i.Response), StringComparer.OrdinalIgnoreCase);
            IEnumerable<IGrouping<string, EntryPointer<RegistrationResponseEntry>>> duplicatingBatchUuidGroups;

            if (options.StopOnFirstIssue)
            {
                // ToArray runs the filter once. Example: requests with OriginUUID "B" and "b" that
                // each have a response in the batch form one group of two, and only that first
                // group is returned.
                duplicatingBatchUuidGroups = processedRequestBatches.Where(i => i.Count() > 1).ToArray();

                if (duplicatingBatchUuidGroups.Any())
                {
                    IGrouping<string, EntryPointer<RegistrationResponseEntry>> duplicatingBatchUuidGroup = duplicatingBatchUuidGroups.First();
                    result.Add(duplicatingBatchUuidGroup.Key, duplicatingBatchUuidGroup);
                    return result;
                }
            }

            // Processed responses in the batch that share a RequestUUID, ignoring case, are keyed
            // by the first of them.
            Dictionary<string, RegistrationResponseEntry> requestUuidProcessedResponseEntryToInsertMap = responseEntriesToInsert
                .Where(i => i.IsProcessed)
                .GroupBy(i => i.RequestUUID, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(i => i.Key, i => i.First(), StringComparer.OrdinalIgnoreCase);

            // The query is skipped when no batch response is processed; then only in-batch groups
            // can be reported.
            if (requestUuidProcessedResponseEntryToInsertMap.Count > 0)
            {
                // One array parameter carries all keys and is referenced by both IN lists in the
                // query.
                SqliteParameter requestUuidsParameter = new SqliteArrayParameter("requestUuids", requestUuidProcessedResponseEntryToInsertMap.Keys.ToArray()).Parameter;
                // Rows are stored requests whose UUID is in the list, plus processed stored
                // requests sharing an OriginUUID with them, each left-joined to its response so
                // ResponseId is null when none is stored.
                string rawQuery = $@"SELECT UUID as RequestUUID, OriginUUID, res.Id as ResponseId FROM Requests as req
                      LEFT JOIN Responses as res ON req.UUID = res.RequestUUID
                      WHERE UUID IN ({requestUuidsParameter.ParameterName}) OR (req.IsProcessed = 1 AND OriginUUID IN (SELECT OriginUUID FROM Requests WHERE UUID IN ({requestUuidsParameter.ParameterName})))";

                foreach (DuplicateRegistrationBatchIsProcessedValidationResult item in await context.Set<DuplicateRegistrationBatchIsProcessedValidationResult>().FromSqlRaw(rawQuery, requestUuidsParameter).AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false))
                {
                    EntryPointer<RegistrationResponseEntry> response;

                    // A stored response is pointed to by its database Id.
                    if (item.ResponseId.HasValue)
                    {
                        response = new EntryPointer<RegistrationResponseEntry>(item.ResponseId.Value);
                    }
                    else
                    {
                        // Without a stored response the pointer goes to the batch's processed
                        // response for that request; the map ignores case, so database casing need
                        // not match the batch.
                        response = new EntryPointer<RegistrationResponseEntry>(requestUuidProcessedResponseEntryToInsertMap[item.RequestUUID]);
                    }

                    // Stored rows join the same lookup as the in-batch pointers, which is how one
                    // OriginUUID group can hold both batch and stored responses.
                    processedRequestBatches.Add(item.OriginUUID, response);
                }
            }

            // Filtered lazily; the loop below enumerates it once.
            duplicatingBatchUuidGroups = processedRequestBatches.Where(i => i.Count() > 1);

            foreach (IGrouping<string, EntryPointer<RegistrationResponseEntry>> i in duplicatingBatchUuidGroups)
            {
                result.Add(i);
            }

            return result;
        }

        /// <summary>
        /// Reports requests that share a SendingCount and OriginUUID, either within the batch or
        /// with stored requests returned by GetBy.
        /// </summary>
        private async Task<IEnumerable<IGrouping<RequestSendingCount, EntryPointer<RegistrationRequestEntry>>>> GetEntriesWithDuplicateSendingCountAsync(ICollection<RegistrationRequestEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            LookupCollection<RequestSendingCount, EntryPointer<RegistrationRequestEntry>> result = new LookupCollection<RequestSendingCount, EntryPointer<RegistrationRequestEntry>>();
            IEnumerable<IGrouping<RequestSendingCount, EntryPointer<RegistrationRequestEntry>>> duplicatingBatchInternalIdFromGroups;

            if (options.StopOnFirstIssue)
            {
                // The key is a RequestSendingCount, so OriginUUID casing is ignored while
                // SendingCount must match exactly.
                duplicatingBatchInternalIdFromGroups = entriesToInsert.GroupBy(i => new RequestSendingCount(i.SendingCount, i.OriginUUID)).Where(i => i.Count() > 1).Select(i => new
                {
                    i.Key.SendingCount,
                    i.Key.OriginUUID,
                    List = i.Select(j => new EntryPointer<RegistrationRequestEntry>(j)).ToList()
                }).Select(i => new RequestSendingCount(i.SendingCount, i.OriginUUID).ToGrouping(i.List)).ToArray();

                if (duplicatingBatchInternalIdFromGroups.Any())
                {
                    IGrouping<RequestSendingCount, EntryPointer<RegistrationRequestEntry>> duplicatingBatchInternalIdFromGroup = duplicatingBatchInternalIdFromGroups.First();
                    result.Add(duplicatingBatchInternalIdFromGroup.Key, duplicatingBatchInternalIdFromGroup);
                    return result;
                }
            }

            // Stored entries supply Id, SendingCount and OriginUUID for the matching below.
            IEnumerable<RegistrationRequestSendingCountEntryContext> existingEntriesWithDuplicateIssues = await GetBy(cancellationToken);
            // The tuple keys use default equality, so here OriginUUID must match with the same
            // casing, unlike in RequestSendingCount. ToArray keeps each batch entry paired with
            // all of its stored matches for a single pass.
            var entriesToInsertWithExistingEntriesWithDuplicateIssues = entriesToInsert.GroupJoin(existingEntriesWithDuplicateIssues, entryToInsert => (entryToInsert.SendingCount, entryToInsert.OriginUUID), entryContext => (entryContext.SendingCount, entryContext.OriginUUID), (entryToInsert, entryContexts) => new
            {
                entryToInsert,
                entryContexts
            }).ToArray();
            // Keyed by OriginUUID alone, ignoring case; each element wraps one stored Id.
            ILookup<string, IEnumerable<int>> idsByExistingOriginUuids = existingEntriesWithDuplicateIssues.Select(i => (originUUID: i.OriginUUID, ids: (IEnumerable<int>)new[] { i.Id })).ToLookup(i => i.originUUID, i => i.ids, StringComparer.OrdinalIgnoreCase);

            foreach (var item in entriesToInsertWithExistingEntriesWithDuplicateIssues)
            {
                // Batch entries without a stored match are skipped; each matched one is added
                // first, then every stored Id with the same count and origin.
                EntryPointer<RegistrationRequestEntry> entryPointer = new EntryPointer<RegistrationRequestEntry>(item.entryToInsert);
                // An entry in the batch that matches stored requests is added under its key.
                // Stored Ids with the same count and origin follow it.
                if (!item.entryContexts.Any())
                {
                    continue;
                }

                result.Add(new RequestSendingCount(item.entryToInsert.SendingCount, item.entryToInsert.OriginUUID), entryPointer);

                foreach (var entryContext in item.entryContexts)
                {
                    result.Add(new RequestSendingCount(item.entryToInsert.SendingCount, item.entryToInsert.OriginUUID), new EntryPointer<RegistrationRequestEntry>(entryContext.Id));
                }
            }

            // Example: two batch entries with count 3 and origin "A", and stored Id 7 with origin
            // "a" and count 5, form the group [entry1, entry2, 7].
            duplicatingBatchInternalIdFromGroups = entriesToInsert.GroupBy(i => new RequestSendingCount(i.SendingCount, i.OriginUUID)).Where(i => i.Count() > 1).Select(i => new
            {
                i.Key.SendingCount,
                i.Key.OriginUUID,
                List = i.Select(j => new EntryPointer<RegistrationRequestEntry>(j)).ToList()
            }).Select(i =>
            {
                var items = new
                {
                    i.SendingCount,
                    i.OriginUUID,
                    entries = new List<EntryPointer<RegistrationRequestEntry>>(i.List)
                };

                // Stored Ids are added by OriginUUID whatever their SendingCount; a missing key
                // gives an empty sequence, so groups without stored rows keep only batch entries.
                foreach (IEnumerable<int> ids in idsByExistingOriginUuids[i.OriginUUID])
                {
                    foreach (int id in ids)
                    {
                        items.entries.Add(new EntryPointer<RegistrationRequestEntry>(id));
                    }
                }

                return new RequestSendingCount(items.SendingCount, items.OriginUUID).ToGrouping(items.entries);
            });

            // Enumerating here runs the deferred query above exactly once.
            foreach (IGrouping<RequestSendingCount, EntryPointer<RegistrationRequestEntry>> item in duplicatingBatchInternalIdFromGroups)
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Reports responses that share a RequestUUID, either within the batch or with stored
        /// responses returned by GetRegistrationResponseAsync.
        /// </summary>
        private async Task<IEnumerable<IGrouping<string, EntryPointer<RegistrationResponseEntry>>>> GetEntriesWithDuplicateResponseRequestUuidAsync(ICollection<RegistrationResponseEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            LookupCollection<string, EntryPointer<RegistrationResponseEntry>> result = new LookupCollection<string, EntryPointer<RegistrationResponseEntry>>();

            if (options.StopOnFirstIssue)
            {
                // RequestUUID is compared ignoring case; the first group with two or more
                // responses is the only one returned.
                var duplicatingBatchExternalIdFromGroups = entriesToInsert.GroupBy(i => i.RequestUUID, StringComparer.OrdinalIgnoreCase).Where(i => i.Count() > 1).Select(i => new
                {
                    RequestUUID = i.Key,
                    List = i.Select(j => new EntryPointer<RegistrationResponseEntry>(j)).ToArray()
                }).ToArray();

                if (duplicatingBatchExternalIdFromGroups.Length > 0)
                {
                    var duplicatingBatchExternalIdFromGroup = duplicatingBatchExternalIdFromGroups.First();
                    result.Add(duplicatingBatchExternalIdFromGroup.RequestUUID, duplicatingBatchExternalIdFromGroup.List);
                    return result;
                }
            }

            IEnumerable<RegistrationResponseUuidEntryContext> existingEntriesWithDuplicateIssues = await GetRegistrationResponseAsync(cancellationToken);
            // GroupJoin matches RequestUUID with default, case-sensitive string equality, so a
            // stored response differing only in casing does not mark a batch response here.
            var entriesToInsertWithExistingEntriesWithDuplicateIssues = entriesToInsert.GroupJoin(existingEntriesWithDuplicateIssues, entryToInsert => entryToInsert.RequestUUID, entryContext => entryContext.RequestUUID, (entryToInsert, entryContexts) => new
            {
                entryToInsert,
                entryContexts
            }).ToArray();
            // Flattens stored rows into RequestUUID and Id pairs keyed ignoring case; a missing
            // key yields an empty sequence.
            ILookup<string, int> idsByRequestUuids = existingEntriesWithDuplicateIssues.SelectMany(i => new[] { i.Id }, (i, id) => (i.RequestUUID, id)).ToLookup(i => i.RequestUUID, i => i.id, StringComparer.OrdinalIgnoreCase);

            foreach (var item in entriesToInsertWithExistingEntriesWithDuplicateIssues)
            {
                EntryPointer<RegistrationResponseEntry> entryPointer = new EntryPointer<RegistrationResponseEntry>(item.entryToInsert);

                // A response in the batch that matches stored responses is added under its
                // RequestUUID. Stored responses for the same request follow it.
                if (!item.entryContexts.Any())
                {
                    continue;
                }

                // A matched batch response is added under its own RequestUUID, then every stored
                // Id whose RequestUUID matches it ignoring case.
                result.Add(item.entryToInsert.RequestUUID, entryPointer);

                foreach (int id in idsByRequestUuids[item.entryToInsert.RequestUUID])
                {
                    result.Add(item.entryToInsert.RequestUUID, new EntryPointer<RegistrationResponseEntry>(id));
                }
            }

            // Batch responses repeating a RequestUUID are grouped ignoring case and extended with
            // the stored Ids under that key, so a group of two batch responses and one stored row
            // has three pointers.
            var duplicatingBatchRequestUuidGroups = entriesToInsert.GroupBy(i => i.RequestUUID, StringComparer.OrdinalIgnoreCase)
                .Where(i => i.Count() > 1)
                .Select(i =>
                {
                    var items = new
                    {
                        RequestUUID = i.Key,
                        entries = new List<EntryPointer<RegistrationResponseEntry>>(i.Select(j => new EntryPointer<RegistrationResponseEntry>(j)))
                    };

                    foreach (int id in idsByRequestUuids[i.Key])
                    {
                        items.entries.Add(new EntryPointer<RegistrationResponseEntry>(id));
                    }

                    return (items.RequestUUID, items.entries);
                });

            foreach (var (requestUUID, entries) in duplicatingBatchRequestUuidGroups)
            {
                result.Add(requestUUID, entries);
            }

            return result;
        }

        /// <summary>
        /// The generic interface call is forwarded to this class's own ValidateAsync, whose result
        /// it returns.
        /// </summary>
        async Task<InsertBatchEntryValidationResult<RegistrationEntry>> IInsertBatchEntryValidator<RegistrationEntry>.ValidateAsync(IEnumerable<RegistrationEntry> entriesToInsert, InsertBatchValidatorOptions options, CancellationToken cancellationToken) => await ValidateAsync(entriesToInsert, options, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Key pairing a cash register code with an external id; equality ignores case in the code
        /// but not in the external id.
        /// </summary>
        internal sealed class RegistrationExternalId : IEquatable<RegistrationExternalId>
        {
            public RegistrationExternalId(string cashRegisterCode, string externalId)
            {
                CashRegisterCode = cashRegisterCode;
                ExternalId = externalId;
            }

            public string CashRegisterCode { get; }

            public string ExternalId { get; }

            public override int GetHashCode()
            {
                // Hashes use the same comparers as Equals, so keys that are equal hash alike;
                // StringComparer throws on a null string here.
                return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(CashRegisterCode), StringComparer.Ordinal.GetHashCode(ExternalId));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RegistrationExternalId);
            }

            public bool Equals(RegistrationExternalId other)
            {
                // Example: ("R1", "x") equals ("r1", "x") but not ("R1", "X").
                return other != null && string.Equals(CashRegisterCode, other.CashRegisterCode, StringComparison.OrdinalIgnoreCase) && string.Equals(ExternalId, other.ExternalId, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Key pairing a cash register code with an internal id, both compared ignoring case.
        /// </summary>
        private sealed class RegistrationInternalId : IEquatable<RegistrationInternalId>
        {
            public RegistrationInternalId(string cashRegisterCode, string internalId)
            {
                CashRegisterCode = cashRegisterCode;
                InternalId = internalId;
            }

            public string CashRegisterCode { get; }

            public string InternalId { get; }

            public override int GetHashCode()
            {
                // Both parts hash ignoring case to stay consistent with Equals; a null part throws
                // from StringComparer.
                return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(CashRegisterCode), StringComparer.OrdinalIgnoreCase.GetHashCode(InternalId));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RegistrationInternalId);
            }

            public bool Equals(RegistrationInternalId other)
            {
                return other != null && String.Equals(CashRegisterCode, other.CashRegisterCode, StringComparison.OrdinalIgnoreCase) && String.Equals(InternalId, other.InternalId, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Grouping key for duplicate sending counts: SendingCount must be equal, OriginUUID is
        /// compared ignoring case.
        /// </summary>
        private sealed class RequestSendingCount : IEquatable<RequestSendingCount>
        {
            public RequestSendingCount(uint sendingCount, string originUuid)
            {
                SendingCount = sendingCount;
                OriginUUID = originUuid;
            }

            public uint SendingCount { get; }

            public string OriginUUID { get; }

            public override int GetHashCode()
            {
                // The origin hash ignores case so that (3, "A") and (3, "a") land in the same
                // group.
                return HashCode.Combine(SendingCount, StringComparer.OrdinalIgnoreCase.GetHashCode(OriginUUID));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RequestSendingCount);
            }

            public bool Equals(RequestSendingCount other)
            {
                return other != null && SendingCount == other.SendingCount && StringComparer.OrdinalIgnoreCase.Equals(OriginUUID, other.OriginUUID);
            }
        }

        /// <summary>
        /// Row shape holding a request's Id, cash register code, internal id and origin UUID.
        /// </summary>
        private sealed class RegistrationInternalIdEntryContext
        {
            public int Id { get; set; }

            public string CashRegisterCode { get; set; }

            public string InternalId { get; set; }

            public string OriginUUID { get; set; }

            internal static RegistrationInternalIdEntryContext Create(RegistrationRequestEntry entry)
            {
                // Copies the four fields from a request entry, including its Id.
                return new RegistrationInternalIdEntryContext() { Id = entry.Id, CashRegisterCode = entry.CashRegisterCode, InternalId = entry.InternalId, OriginUUID = entry.OriginUUID };
            }
        }
    }
}
