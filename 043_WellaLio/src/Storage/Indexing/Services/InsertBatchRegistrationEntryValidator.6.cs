/*
 * Finds conflicting entries in a registration batch before insert, as one part of a partial
 * validator class. Most checks run in two passes. First, batch entries are grouped by a key, and
 * each group that breaks the rule is reported through an EntryPointer wrapping the entry. Then a
 * narrow column projection of stored rows is loaded through EF Core, grouped the same way, and
 * reported by row Id. The loaders query only the columns a check needs and build entry-context
 * objects after the query completes. The methods share no state, and each database-reading check
 * issues its own query on the given DatabaseContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;
using Entities = WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator : IInsertBatchRegistrationEntryValidator, IInsertBatchEntryValidator<RegistrationEntry>
    {
        /// <summary>
        /// Reports requests that share a SendingCount and OriginUUID pair. Example: batch entries A
        /// (2, X), B (2, X) and C (3, X) give a group of two for (2, X), so A and B are reported
        /// and C is not. The stored pass groups stored requests only among themselves, not together
        /// with the batch.
        /// </summary>
        private async Task<IEnumerable<EntryPointer<RegistrationRequestEntry>>> ValidateOutOfLimitRequestSendingCount(
            DatabaseContext context, RegistrationRequestEntry[] entries)
        {
            var invalidRequestEntries = new List<EntryPointer<RegistrationRequestEntry>>();

            var invalidEntryGroups =
                entries.GroupBy(i => new RequestSendingCount(i.SendingCount, i.OriginUUID))
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidEntryGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<RegistrationRequestEntry>(i)));

            // No filter is applied, so every stored request row is read, with only the three
            // columns the grouping needs.
            var requestSendingCounts = await GetRequestSendingCountEntryContexts(context.Set<Entities.RegistrationRequest>());

            var invalidContextGroups =
                requestSendingCounts.GroupBy(i => new RequestSendingCount(i.SendingCount, i.OriginUUID))
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidContextGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<RegistrationRequestEntry>(i.Id)));

            return invalidRequestEntries;



            // The anonymous projection lets EF Core read only Id, SendingCount and OriginUUID.
            // Mapping into RegistrationRequestSendingCountEntryContext then runs in memory over
            // the materialized array.
            static async Task<RegistrationRequestSendingCountEntryContext[]> GetRequestSendingCountEntryContexts(IQueryable<Entities.RegistrationRequest> requests)
            {
                var sendingCounts = await requests
                    .Select(i => new { i.Id, i.SendingCount, i.OriginUUID })
                    .ToArrayAsync();

                return sendingCounts
                    .Select(i => new RegistrationRequestSendingCountEntryContext { Id = i.Id, SendingCount = i.SendingCount, OriginUUID = i.OriginUUID })
                    .ToArray();
            }
        }

        /// <summary>
        /// Reports receipt identifiers claimed inconsistently, first within the batch and then
        /// across the batch combined with storedEntries, which the caller supplies already loaded.
        /// The casts turn raw fields into the ReceiptId key types so that equal receipts fall into
        /// one group.
        /// </summary>
        private IEnumerable<EntryPointer<ReceiptRegistrationRequestEntry>> ValidateRepeatingReceiptNumber(
            ReceiptRegistrationRequestEntry[] entries, IReadOnlyList<RegistrationReceiptNumberEntryContext> storedEntries)
        {
            var invalidRequestEntries = new List<EntryPointer<ReceiptRegistrationRequestEntry>>();

            var invalidEntryGroups =
                entries.GroupBy(i => new ReceiptId((ORPCode)i.CashRegisterCode, (Year)i.ReceiptNumberYear, (Month)i.ReceiptNumberMonth, (ReceiptNumber)i.ReceiptNumber))
                    .Where(i => i.Count() > 1 && i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                                || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            foreach (var group in invalidEntryGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<ReceiptRegistrationRequestEntry>(i)));

            // Batch entries are converted with Create and appended to the stored ones, so a batch
            // entry can clash with a stored row under the same ReceiptId. Unlike the batch pass,
            // this grouping has no count check.
            var receiptNumbers = entries.Select(i => RegistrationReceiptNumberEntryContext.Create(i)).Concat(storedEntries);

            var invalidContextGroups =
                receiptNumbers.GroupBy(i => new ReceiptId((ORPCode)i.CashRegisterCode, (Year)i.ReceiptNumberYear, (Month)i.ReceiptNumberMonth, (ReceiptNumber)i.ReceiptNumber))
                    .Where(i => i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                                || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            // Pointers from both passes share one list, and repeats are not removed.
            foreach (var group in invalidContextGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<ReceiptRegistrationRequestEntry>(i.Id)));

            return invalidRequestEntries;
        }

        /// <summary>
        /// Loads receipt-number data for any registration type that meets the constraints, which
        /// guarantee the projected members exist. The query reads only the six projected columns,
        /// and the context objects are built after ToArrayAsync completes.
        /// </summary>
        private static async Task<RegistrationReceiptNumberEntryContext[]> GetRegistrationReceiptNumberEntryContexts<T>(IQueryable<T> registrations)
            where T : Entities.Registration, Entities.IRegistrationOriginUuidQueryableModel, Entities.IReceiptIdQueryableModel
        {
            var receiptNumbers = await registrations
                .Select(i => new { i.Id, i.CashRegisterCode, i.ReceiptNumber, i.ReceiptNumberMonth, i.ReceiptNumberYear, i.OriginUUID })
                .ToArrayAsync();

            return receiptNumbers
                .Select(i => new RegistrationReceiptNumberEntryContext
                {
                    Id = i.Id,
                    CashRegisterCode = i.CashRegisterCode,
                    ReceiptNumber = i.ReceiptNumber,
                    ReceiptNumberMonth = i.ReceiptNumberMonth,
                    ReceiptNumberYear = i.ReceiptNumberYear,
                    OriginUUID = i.OriginUUID
                })
                .ToArray();
        }

        /// <summary>
        /// Reports entries that share a UUID, first in the batch and then among stored TEntryDTO
        /// rows, with UUID alone as the key. Example: three batch entries with UUID U land in one
        /// group of three, and all three are reported.
        /// </summary>
        private async Task<IEnumerable<EntryPointer<TEntry>>> ValidateMismatchedOriginUuid<TEntry, TEntryDTO>(DatabaseContext context, List<TEntry> entries)
            where TEntry : RegistrationRequestEntry
            where TEntryDTO : Entities.RegistrationRequest
        {
            var invalidRequestEntries = new List<EntryPointer<TEntry>>();

            var invalidEntryGroups =
                entries.GroupBy(i => i.UUID)
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidEntryGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<TEntry>(i)));

            // The set is typed by TEntryDTO, so the stored pass covers only that request type's
            // rows.
            var requestUuids = await GetRegistrationUuidEntryContexts(context.Set<TEntryDTO>());

            var invalidContextGroups =
                requestUuids.GroupBy(i => i.UUID)
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidContextGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<TEntry>(i.Id)));

            return invalidRequestEntries;
        }

        /// <summary>
        /// Reads Id, UUID and OriginUUID for every row of the given query and maps them to
        /// RegistrationUuidEntryContext in memory.
        /// </summary>
        private static async Task<RegistrationUuidEntryContext[]> GetRegistrationUuidEntryContexts<T>(IQueryable<T> registrations)
            where T : Entities.Registration, Entities.IRegistrationUuidQueryableModel, Entities.IRegistrationOriginUuidQueryableModel
        {
            var uuids = await registrations
                .Select(i => new { i.Id, i.UUID, i.OriginUUID })
                .ToArrayAsync();

            return uuids
                .Select(i => new RegistrationUuidEntryContext
                {
                    Id = i.Id,
                    UUID = i.UUID,
                    OriginUUID = i.OriginUUID
                })
                .ToArray();
        }

        /// <summary>
        /// Checks only stored rows for ExternalId conflicts; batch entries decide only whether the
        /// query runs. Example: if every entry has a null ExternalId, Array.Empty is returned and
        /// the database is not queried.
        /// </summary>
        private async Task<IEnumerable<EntryPointer<TEntry>>> ValidateMismatchedExternalId<TEntry, TEntryDTO>(DatabaseContext context, List<TEntry> entries)
            where TEntry : RegistrationRequestEntry
            where TEntryDTO : Entities.RegistrationRequest
        {
            if (!entries.Any(i => i.ExternalId != null))
                return Array.Empty<EntryPointer<TEntry>>();

            var invalidRequestEntries = new List<EntryPointer<TEntry>>();

            var requestExternalIds = await GetRegistrationExternalIdEntryContexts(context.Set<TEntryDTO>());

            // Rows with a null ExternalId are dropped, the rest are keyed by the CashRegisterCode
            // and ExternalId pair, and a group is reported when either AnyDistinctBy test passes.
            var invalidContextGroups =
                requestExternalIds.Where(i => i.ExternalId != null)
                    .GroupBy(i => new RegistrationExternalId(i.CashRegisterCode, i.ExternalId))
                    .Where(i => i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                                || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            foreach (var group in invalidContextGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<TEntry>(i.Id)));

            return invalidRequestEntries;
        }

        /// <summary>
        /// Projects Id, CashRegisterCode, ExternalId and OriginUUID. Rows with a null ExternalId
        /// are still returned, and the caller filters them out.
        /// </summary>
        private static async Task<RegistrationExternalIdEntryContext[]> GetRegistrationExternalIdEntryContexts<T>(IQueryable<T> registrations)
            where T : Entities.RegistrationRequest
        {
            var externalIds = await registrations
                .Select(i => new { i.Id, i.CashRegisterCode, i.ExternalId, i.OriginUUID })
                .ToArrayAsync();

            return externalIds
                .Select(i => new RegistrationExternalIdEntryContext
                {
                    Id = i.Id,
                    CashRegisterCode = i.CashRegisterCode,
                    ExternalId = i.ExternalId,
                    OriginUUID = i.OriginUUID
                })
                .ToArray();
        }

        /// <summary>
        /// Applies the same rule as the ExternalId check but on InternalId, and it always runs both
        /// passes. Batch entries and stored rows with a non-null InternalId are each grouped by
        /// CashRegisterCode and InternalId, and neither group filter has a count check.
        /// </summary>
        private async Task<IEnumerable<EntryPointer<TEntry>>> ValidateMismatchedInternalId<TEntry, TEntryDTO>(DatabaseContext context, List<TEntry> entries)
            where TEntry : RegistrationRequestEntry
            where TEntryDTO : Entities.RegistrationRequest
        {
            var invalidRequestEntries = new List<EntryPointer<TEntry>>();

            var invalidEntryGroups =
                entries.Where(i => i.InternalId != null)
                       .GroupBy(i => new RegistrationInternalId(i.CashRegisterCode, i.InternalId))
                       .Where(i => i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                                   || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            foreach (var group in invalidEntryGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<TEntry>(i)));

            var requestInternalIds = await GetRegistrationInternalIdEntryContexts(context.Set<TEntryDTO>());

            // Stored rows without an internal identifier are left out before grouping.
            var invalidContextGroups =
                requestInternalIds.Where(i => i.InternalId != null)
                    .GroupBy(i => new RegistrationInternalId(i.CashRegisterCode, i.InternalId))
                    .Where(i => i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                                || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            foreach (var group in invalidContextGroups)
                invalidRequestEntries.AddRange(group.Select(i => new EntryPointer<TEntry>(i.Id)));

            return invalidRequestEntries;
        }

        /// <summary>
        /// Projects Id, CashRegisterCode, InternalId and OriginUUID in one query and maps them
        /// after materialization.
        /// </summary>
        private static async Task<RegistrationInternalIdEntryContext[]> GetRegistrationInternalIdEntryContexts<T>(IQueryable<T> registrations)
            where T : Entities.RegistrationRequest
        {
            var internalIds = await registrations
                .Select(i => new { i.Id, i.CashRegisterCode, i.InternalId, i.OriginUUID })
                .ToArrayAsync();

            return internalIds
                .Select(i => new RegistrationInternalIdEntryContext
                {
                    Id = i.Id,
                    CashRegisterCode = i.CashRegisterCode,
                    InternalId = i.InternalId,
                    OriginUUID = i.OriginUUID
                })
                .ToArray();
        }

        /// <summary>
        /// Reports responses that share a RequestUUID, in the entries and separately in the
        /// preloaded contexts. It performs no query, so contexts of the shape
        /// GetResponseUuidEntryContexts returns must be loaded first. Example: two entries for
        /// request R form a group of two, and both are reported.
        /// </summary>
        private static IEnumerable<EntryPointer<RegistrationResponseEntry>> ValidateResponsesWithExistAtSameAttempt(
            IReadOnlyList<RegistrationResponseEntry> entries, IReadOnlyList<RegistrationResponseUuidEntryContext> contexts)
        {
            var invalidResponseEntries = new List<EntryPointer<RegistrationResponseEntry>>();

            var invalidEntryGroups =
                entries.GroupBy(i => i.RequestUUID)
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidEntryGroups)
                invalidResponseEntries.AddRange(group.Select(i => new EntryPointer<RegistrationResponseEntry>(i)));

            var invalidContextGroups =
                contexts.GroupBy(i => i.RequestUUID)
                    .Where(i => i.Count() > 1);

            foreach (var group in invalidContextGroups)
                invalidResponseEntries.AddRange(group.Select(i => new EntryPointer<RegistrationResponseEntry>(i.Id)));

            return invalidResponseEntries;
        }

        /// <summary>
        /// Reads only the Id and RequestUUID of each response row.
        /// </summary>
        private static async Task<RegistrationResponseUuidEntryContext[]> GetResponseUuidEntryContexts(IQueryable<Entities.RegistrationResponse> responses)
        {
            var responseUuids = await responses
                .Select(i => new { i.Id, i.RequestUUID })
                .ToArrayAsync();

            return responseUuids
                .Select(i => new RegistrationResponseUuidEntryContext { Id = i.Id, RequestUUID = i.RequestUUID })
                .ToArray();
        }

        /// <summary>
        /// Works like the loader above but also reads IsProcessed, all in the same single query.
        /// </summary>
        private static async Task<RegistrationResponseIsProcessedEntryContext[]> GetResponseIsProcessedEntryContexts(IQueryable<Entities.RegistrationResponse> responses)
        {
            var responseStates = await responses
                .Select(i => new { i.Id, i.RequestUUID, i.IsProcessed })
                .ToArrayAsync();

            return responseStates
                .Select(i => new RegistrationResponseIsProcessedEntryContext { Id = i.Id, RequestUUID = i.RequestUUID, IsProcessed = i.IsProcessed })
                .ToArray();
        }
    }
}
