/*
 * Checks a batch of registration request and response entries before they are inserted.
 * ValidateAsync first rejects entries that already point at their counterpart entry. It then
 * collects the responses whose request is found neither in the batch nor in the database. Next it
 * searches a fixed series of indexes for duplicates and wraps all three inputs in an
 * InsertBatchRegistrationEntryValidationResult. When StopOnFirstIssue is set, the duplicate search
 * returns after the first duplicate group, so the order of the index checks decides which issue
 * gets reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator : IInsertBatchRegistrationEntryValidator, IInsertBatchEntryValidator<RegistrationEntry>
    {
        /// <summary>
        /// Database context used both to look up stored requests for unmatched responses and as the
        /// source tables for the duplicate checks.
        /// </summary>
        private readonly DatabaseContext context;

        internal InsertBatchRegistrationEntryValidator(DatabaseContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The batch sequence is enumerated several times here and in the lookups (Any, OfType,
        /// Count, First), so a lazily produced sequence runs again each time. The relationship
        /// check runs before the options null check, so a batch with a linked entry throws
        /// NotSupportedException even when options is null.
        /// </summary>
        public async Task<InsertBatchRegistrationEntryValidationResult> ValidateAsync(IEnumerable<RegistrationEntry> entriesToInsert, InsertBatchValidatorOptions options, CancellationToken cancellationToken)
        {
            // Any stops at the first entry that has its counterpart navigation set.
            if (entriesToInsert.Any(EntryWithRelationship))
            {
                throw new NotSupportedException("Entries with relationships are not supported.");
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The unmatched-response lookup runs before the duplicate lookup and does not depend
            // on its options.
            IEnumerable<RegistrationResponseEntry> unmatchedResponses = await LookupUnmatchedRegistrationResponseEntriesAsync(entriesToInsert, cancellationToken).ConfigureAwait(false);

            // Only StopOnFirstIssue is carried over into the duplicate lookup options.
            var lookupDuplicatesOptions = new LookupDuplicatesOptions()
            {
                StopOnFirstIssue = options.StopOnFirstIssue,
            };
            IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationEntry>> duplicates = await LookupDuplicatesAsync(entriesToInsert, lookupDuplicatesOptions, cancellationToken).ConfigureAwait(false);

            return new InsertBatchRegistrationEntryValidationResult(entriesToInsert, unmatchedResponses, duplicates);
        }

        /// <summary>
        /// Returns true when a request has its Response set or a response has its Request set. An
        /// entry of any other type throws NotImplementedException, which reaches the caller unless
        /// an earlier entry already made Any return true.
        /// </summary>
        private static bool EntryWithRelationship(RegistrationEntry entry)
        {
            if (entry is RegistrationRequestEntry registrationRequestEntry)
            {
                return registrationRequestEntry.Response != null;
            }

            if (entry is RegistrationResponseEntry registrationResponseEntry)
            {
                return registrationResponseEntry.Request != null;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Narrows the responses in three stages: first by their Request navigation, then against
        /// the request UUIDs in the same batch, then against the stored requests. Example:
        /// responses R1 (RequestUUID "a") and R2 ("b") arrive with a request whose UUID is "A". The
        /// batch set {"A"} removes "a" case-insensitively, and only R2 goes on to the database
        /// query.
        /// </summary>
        private async Task<IEnumerable<RegistrationResponseEntry>> LookupUnmatchedRegistrationResponseEntriesAsync(IEnumerable<RegistrationEntry> entries, CancellationToken cancellationToken)
        {
            RegistrationResponseEntry[] responses = entries
                .OfType<RegistrationResponseEntry>()
                .ToArray();
            // A batch with no responses returns the empty array without querying.
            if (responses.Length == 0)
            {
                return responses;
            }

            // A response whose Request navigation is set counts as matched and is never looked up.
            RegistrationResponseEntry[] unmatchedResponses = responses
                .Where(i => i.Request == null)
                .ToArray();

            // With a single entry, that entry is the response itself, so no request in the batch
            // can match it.
            if (unmatchedResponses.Length > 0 && entries.Count() > 1)
            {
                HashSet<string> matchingRequestUuids = entries
                    .OfType<RegistrationRequestEntry>()
                    .Select(i => i.UUID)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
                if (matchingRequestUuids.Count > 0)
                {
                    // These are the UUIDs of the same responses that are already in
                    // unmatchedResponses. Because the set is built with OrdinalIgnoreCase,
                    // ExceptWith and the Contains filter below also ignore case.
                    HashSet<string> unmatchedResponseUuids = responses
                        .Where(response => response.Request == null)
                        .Select(i => i.RequestUUID)
                        .ToHashSet(StringComparer.OrdinalIgnoreCase);
                    unmatchedResponseUuids.ExceptWith(matchingRequestUuids);
                    // Filters the full responses array again, so every response sharing a
                    // still-unmatched RequestUUID is kept.
                    unmatchedResponses = responses.Where(response => unmatchedResponseUuids.Contains(response.RequestUUID)).ToArray();
                }
            }

            if (unmatchedResponses.Length > 0)
            {
                string[] unmatchedResponseRequestUuids = unmatchedResponses
                    .Select(i => i.RequestUUID)
                    .ToArray();
                // Contains over a local array lets EF Core translate this into an IN query. Only
                // the UUIDs come back, not the request rows.
                List<string> matchingRequestUuids = await context.RegistrationRequests
                    .Where(i => unmatchedResponseRequestUuids.Contains(i.UUID))
                    .Select(i => i.UUID)
                    .ToListAsync(cancellationToken).ConfigureAwait(false);
                // This is an in-memory, case-insensitive comparison, so a stored UUID that differs
                // only in case still counts as a match for a response.
                unmatchedResponses = unmatchedResponses
                    .Where(i => !matchingRequestUuids.Contains(i.RequestUUID, StringComparer.OrdinalIgnoreCase))
                    .ToArray();
            }

            // The result is either the original empty array or a filtered array, and it is never
            // null.
            return unmatchedResponses;
        }

        private async Task<IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationEntry>>> LookupDuplicatesAsync(IEnumerable<RegistrationEntry> registrationEntriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            // A single entry combined with StopOnFirstIssue takes the LookupFirstDuplicateAsync
            // path, and its result is returned without running the checks below.
            if (registrationEntriesToInsert.Count() == 1 && options.StopOnFirstIssue)
            {
                RegistrationEntry entry = registrationEntriesToInsert.First();
                return await LookupFirstDuplicateAsync(entry, cancellationToken).ConfigureAwait(false);
            }

            // Requests and responses are split by type and passed through
            // DistinctByObjectReference, then reused by every index check below.
            var registrationRequestEntriesToInsert = registrationEntriesToInsert.OfType<RegistrationRequestEntry>().DistinctByObjectReference().ToList();
            var registrationResponseEntriesToInsert = registrationEntriesToInsert.OfType<RegistrationResponseEntry>().DistinctByObjectReference().ToList();
            // Each duplicate group found becomes one result tagged with the
            // DuplicateEntryLookupIndex it came from.
            var indexDuplicateResult = new List<IDuplicateEntryLookupIndexResult<RegistrationEntry>>();

            // Request address duplicates are compared against the RegistrationRequests table, and
            // groups are keyed by the uint address.
            foreach (IGrouping<uint, EntryPointer<RegistrationRequestEntry>> requestAddress in await DuplicateEntryLookupHelper.GetEntryPointersWithDuplicateAddressAsync(context.RegistrationRequests, registrationRequestEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestAddress, requestAddress);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            // The same address check, run against the RegistrationResponses table for the
            // responses in the batch.
            foreach (IGrouping<uint, EntryPointer<RegistrationResponseEntry>> responseAddress in await DuplicateEntryLookupHelper.GetEntryPointersWithDuplicateAddressAsync(context.RegistrationResponses, registrationResponseEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationResponseEntry>(DuplicateEntryLookupIndex.ResponseAddress, responseAddress);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            foreach (IGrouping<RegistrationExternalId, EntryPointer<RegistrationRequestEntry>> externalId in await GetEntriesWithDuplicateExternalIdAsync(registrationRequestEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestExternalId, externalId);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            // Only receipt request entries take part in the receipt number check.
            var receiptEntriesToInsert = registrationRequestEntriesToInsert.OfType<ReceiptRegistrationRequestEntry>().ToReadOnlyList();

            foreach (IGrouping<ReceiptId, EntryPointer<ReceiptRegistrationRequestEntry>> receiptNumber in await GetEntriesWithDuplicateReceiptNumberAsync(receiptEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestReceiptNumber, receiptNumber);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            foreach (IGrouping<RegistrationInternalId, EntryPointer<RegistrationRequestEntry>> internalId in await GetEntriesWithDuplicateInternalIdAsync(registrationRequestEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestInternalId, internalId);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            foreach (IGrouping<string, EntryPointer<RegistrationRequestEntry>> requestUuid in await GetEntriesWithDuplicateRequestUuidAsync(registrationRequestEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestUuid, requestUuid);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            // This check receives both the requests and the responses, and its groups hold
            // response pointers keyed by a string.
            foreach (IGrouping<string, EntryPointer<RegistrationResponseEntry>> originUuid in await GetResponseEntriesWithDuplicateOriginUuidIsProcessedAsync(registrationRequestEntriesToInsert, registrationResponseEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationResponseEntry>(DuplicateEntryLookupIndex.RequestOriginUuidIsProcessed, originUuid);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            // Groups here are keyed by RequestSendingCount, even though the loop variable is named
            // requestUuid.
            foreach (IGrouping<RequestSendingCount, EntryPointer<RegistrationRequestEntry>> requestUuid in await GetEntriesWithDuplicateSendingCountAsync(registrationRequestEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestOriginUuidSendingCount, requestUuid);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            foreach (IGrouping<string, EntryPointer<RegistrationResponseEntry>> requestUuid in await GetEntriesWithDuplicateResponseRequestUuidAsync(registrationResponseEntriesToInsert, options, cancellationToken).ConfigureAwait(false))
            {
                var lookupResult = new DuplicateEntryLookupIndexResult<RegistrationResponseEntry>(DuplicateEntryLookupIndex.ResponseRequestUuid, requestUuid);
                indexDuplicateResult.Add(lookupResult);
                if (options.StopOnFirstIssue)
                {
                    return indexDuplicateResult;
                }
            }

            // Reached only when no early return happened, so it holds the groups from every index
            // in check order, or is empty when no duplicates exist.
            return indexDuplicateResult;
        }
    }
}
