/*
 * Checks registration entries for duplicates before a batch insert. A single entry is routed by
 * its runtime type to a request or response check. Each check asks the context to validate the
 * entry and turns the first flag that matches into a single result that names the index where the
 * clash was found. The batch helpers all follow one pattern: load the key data for one index from
 * a database set, then match the entries being inserted against it with the given options. The
 * generic overloads tie request-typed entries to the context's request sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Extensions;
using Entities = WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator
        : IInsertBatchRegistrationEntryValidator, IInsertBatchEntryValidator<RegistrationEntry>
    {

        /// <summary>
        /// Only the request and response subtypes are handled. An entry of any other
        /// RegistrationEntry subtype throws NotImplementedException, so a new subtype needs its own
        /// branch here.
        /// </summary>
        private async Task<IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationEntry>>> LookupFirstDuplicateAsync(RegistrationEntry registrationEntry, CancellationToken cancellationToken)
        {
            if (registrationEntry is RegistrationRequestEntry request)
            {
                return await LookupFirstDuplicateAsync(request, cancellationToken)
                    .ConfigureAwait(false);
            }
            else if (registrationEntry is RegistrationResponseEntry response)
            {
                return await LookupFirstDuplicateAsync(response, cancellationToken)
                    .ConfigureAwait(false);
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Returns a list that is either empty or holds exactly one result. An empty list means the
        /// validation found no conflict.
        /// </summary>
        private async Task<IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationRequestEntry>>> LookupFirstDuplicateAsync(RegistrationRequestEntry entry, CancellationToken cancellationToken)
        {
            List<IDuplicateEntryLookupIndexResult<RegistrationRequestEntry>> result = new(1);
            // All the database comparisons happen inside context.ValidateAsync. This method only
            // maps the flags that come back.
            RegistrationRequestEntryValidationResult validationResult = await context.ValidateAsync(entry, cancellationToken).ConfigureAwait(false);

            // Duplicate properties are checked before identical-request detection. So an entry
            // that is both identical and clashes on a key is reported under that key's index, not
            // under RequestAddress.
            if (validationResult.HasDuplicateProperties)
            {
                EntryPointer<RegistrationRequestEntry> pointer = new(entry);
                IDuplicateEntryLookupIndexResult<RegistrationRequestEntry> duplicate;

                // The flags are tested in a fixed priority order: internal id, external id,
                // receipt number, origin UUID. Only the first true flag is reported. For example,
                // an entry with both DuplicateExternalId and DuplicateOriginUUID set produces a
                // single RequestExternalId result.
                if (validationResult is {
                    DuplicateInternalId: true
                })
                {
                    duplicate = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestInternalId, pointer);
                }
                else if (validationResult is {
                    DuplicateExternalId: true
                })
                {
                    duplicate = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestExternalId, pointer);
                }
                else if (validationResult is {
                    DuplicateReceiptNumberId: true
                })
                {
                    duplicate = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestReceiptNumber, pointer);
                }
                else if (validationResult is {
                    DuplicateOriginUUID: true
                })
                {
                    duplicate = new DuplicateEntryLookupIndexResult<RegistrationRequestEntry>(DuplicateEntryLookupIndex.RequestOriginUuid, pointer);
                }
                else
                {
                    // This branch is reached when HasDuplicateProperties is true but none of the
                    // four flags checked above is set. That combination throws instead of
                    // returning an empty list.
                    throw new System.NotImplementedException();
                }

                result.Add(duplicate);
            }
            else if (validationResult is
            {
                // An identical request has no clashing key, so it is reported under the
                // RequestAddress index.
                IsIdenticalRequest: true
            })
            {
                EntryPointer<RegistrationRequestEntry> pointer = new(entry);
                DuplicateEntryLookupIndexResult<RegistrationRequestEntry> duplicate = new(DuplicateEntryLookupIndex.RequestAddress, pointer);

                result.Add(duplicate);
            }
            else if (validationResult is
            {
                // A retry that the validation marks as invalid aborts the whole lookup with a
                // StorageException instead of producing a result. A valid retry falls through and
                // returns an empty list, which means no duplicate.
                IsRetryRequest: true, IsValidRetryRequest: false
            })
            {
                throw new StorageException("Záznam obsahuje neplatné hodnoty.");
            }

            return result;
        }

        /// <summary>
        /// Works like the request overload but with fewer cases. An identical response takes
        /// precedence over an existing request UUID. At most one result is returned.
        /// </summary>
        private async Task<IEnumerable<IDuplicateEntryLookupIndexResult<RegistrationResponseEntry>>> LookupFirstDuplicateAsync(RegistrationResponseEntry entry, CancellationToken cancellationToken)
        {
            List<IDuplicateEntryLookupIndexResult<RegistrationResponseEntry>> result = new(1);
            RegistrationResponseEntryValidationResult validationResult = await context.ValidateAsync(entry, cancellationToken).ConfigureAwait(false);

            if (validationResult.IsIdenticalResponse)
            {
                EntryPointer<RegistrationResponseEntry> pointer = new(entry);
                DuplicateEntryLookupIndexResult<RegistrationResponseEntry> duplicate = new(DuplicateEntryLookupIndex.ResponseAddress, pointer);

                result.Add(duplicate);
            }
            else if (validationResult is
            {
                ExistsWithRequestUUID: true
            })
            {
                EntryPointer<RegistrationResponseEntry> pointer = new(entry);
                // A response whose request UUID already exists is reported under the request UUID index.
                DuplicateEntryLookupIndexResult<RegistrationResponseEntry> duplicate = new(DuplicateEntryLookupIndex.ResponseRequestUuid, pointer);

                result.Add(duplicate);
            }

            return result;
        }

        /// <summary>
        /// Binds the generic internal-id check to the context's RegistrationRequests set and to the
        /// base request entry type.
        /// </summary>
        private Task<IEnumerable<IGrouping<RegistrationInternalId, EntryPointer<RegistrationRequestEntry>>>> GetEntriesWithDuplicateInternalIdAsync(ICollection<RegistrationRequestEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            return GetEntriesWithDuplicateInternalIdAsync<RegistrationRequestEntry, Entities.RegistrationRequest>(
                entriesToInsert,
                context.RegistrationRequests,
                options,
                cancellationToken
            );
        }

        /// <summary>
        /// The database read finishes before the in-memory comparison starts. The loaded rows and
        /// the options then go to the three-argument GetEntriesWithDuplicateInternalId overload.
        /// </summary>
        private static async Task<IEnumerable<IGrouping<RegistrationInternalId, EntryPointer<TEntry>>>> GetEntriesWithDuplicateInternalIdAsync<TEntry, TEntryDTO>(ICollection<TEntry> entriesToInsert, DbSet<TEntryDTO> db, LookupDuplicatesOptions options, CancellationToken cancellationToken) where TEntry : RegistrationRequestEntry where TEntryDTO : Entities.RegistrationRequest
        {
            IEnumerable<RegistrationInternalIdEntryContext> dataInDb = await FindInternalIdEntriesAsync(db, cancellationToken).ConfigureAwait(false);
            IEnumerable<IGrouping<RegistrationInternalId, EntryPointer<TEntry>>> entriesWithDuplicateInternalId = GetEntriesWithDuplicateInternalId(entriesToInsert, dataInDb, options);

            return entriesWithDuplicateInternalId;
        }

        /// <summary>
        /// Looks only inside the batch, not at the database. Entries are grouped by their cash
        /// register code and external id. A group is kept when AnyDistinctBy holds for OriginUUID,
        /// compared case-insensitively, or for CashRegisterCode, compared ordinally. With
        /// OrdinalIgnoreCase, UUIDs that differ only in letter case count as the same value.
        /// </summary>
        private static IEnumerable<IGrouping<RegistrationExternalId, EntryPointer<T>>> GetEntriesWithDuplicateExternalId<T>(ICollection<T> entriesToInsert, LookupDuplicatesOptions options) where T : RegistrationRequestEntry
        {
            IEnumerable<IGrouping<RegistrationExternalId, T>> affectedGroupsInBatch = entriesToInsert
                .GroupBy(i => new RegistrationExternalId(i.CashRegisterCode, i.ExternalId))
                .Where(i => i.AnyDistinctBy(e => e.OriginUUID, StringComparer.OrdinalIgnoreCase)
                || i.AnyDistinctBy(e => e.CashRegisterCode, StringComparer.Ordinal));

            // This is an iterator, so the grouping and filtering run only when the caller
            // enumerates the result. They run again on each enumeration.
            foreach (IGrouping<RegistrationExternalId, T> group in affectedGroupsInBatch) {
                IEnumerable<EntryPointer<T>> entries = group.Select(i => new EntryPointer<T>(i));
                Chunk<RegistrationExternalId, EntryPointer<T>> chunk = new(group.Key, entries);

                // The group is yielded before the StopOnFirstIssue check. With that option set,
                // the caller still receives exactly one group, the first one that qualifies, and
                // later groups are never computed.
                yield return chunk;

                if (options.StopOnFirstIssue)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Binds the generic external-id check to the context's RegistrationRequests set. The
        /// generic version compares against stored data, unlike the batch-only iterator above.
        /// </summary>
        private Task<IEnumerable<IGrouping<RegistrationExternalId, EntryPointer<RegistrationRequestEntry>>>> GetEntriesWithDuplicateExternalIdAsync(ICollection<RegistrationRequestEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            return GetEntriesWithDuplicateExternalIdAsync<RegistrationRequestEntry, Entities.RegistrationRequest>(
                entriesToInsert,
                context.RegistrationRequests,
                options,
                cancellationToken
            );
        }

        private static async Task<IEnumerable<IGrouping<RegistrationExternalId, EntryPointer<TEntry>>>> GetEntriesWithDuplicateExternalIdAsync<TEntry, TEntryDTO>(ICollection<TEntry> entriesToInsert, DbSet<TEntryDTO> db, LookupDuplicatesOptions options, CancellationToken cancellationToken) where TEntry : RegistrationRequestEntry where TEntryDTO : Entities.RegistrationRequest
        {
            // Reads the stored external-id data first. The entries and the options are then passed
            // to the three-argument GetEntriesWithDuplicateExternalId overload, which also
            // receives the rows from the database.
            IEnumerable<RegistrationExternalIdEntryContext> dataInDb = await FindExternalIdEntriesAsync(db, cancellationToken).ConfigureAwait(false);
            IEnumerable<IGrouping<RegistrationExternalId, EntryPointer<TEntry>>> entriesWithDuplicateExternalId = GetEntriesWithDuplicateExternalId(entriesToInsert, dataInDb, options);

            return entriesWithDuplicateExternalId;
        }

        /// <summary>
        /// Receipt numbers are checked only for receipt request entries, against the context's
        /// ReceiptRegistrationRequests set. So this check has no generic request-set variant like
        /// the other indexes.
        /// </summary>
        private async Task<IEnumerable<IGrouping<ReceiptId, EntryPointer<ReceiptRegistrationRequestEntry>>>> GetEntriesWithDuplicateReceiptNumberAsync(IReadOnlyCollection<ReceiptRegistrationRequestEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            IEnumerable<RegistrationReceiptNumberEntryContext> dataInDb = await FindReceiptNumberEntriesAsync(context.ReceiptRegistrationRequests, cancellationToken).ConfigureAwait(false);
            IEnumerable<IGrouping<ReceiptId, EntryPointer<ReceiptRegistrationRequestEntry>>> entriesWithDuplicateReceiptNumber = GetEntriesWithDuplicateReceiptNumber(entriesToInsert, dataInDb, options);

            return entriesWithDuplicateReceiptNumber;
        }

        /// <summary>
        /// Binds the request-UUID check to the context's RegistrationRequests set. Groups are keyed
        /// by the UUID string.
        /// </summary>
        private Task<IEnumerable<IGrouping<string, EntryPointer<RegistrationRequestEntry>>>> GetEntriesWithDuplicateRequestUuidAsync(ICollection<RegistrationRequestEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
        {
            return GetEntriesWithDuplicateRequestUuidAsync<RegistrationRequestEntry, Entities.RegistrationRequest>(
                entriesToInsert,
                context.RegistrationRequests,
                options,
                cancellationToken
            );
        }

        private static async Task<IEnumerable<IGrouping<string, EntryPointer<TEntry>>>> GetEntriesWithDuplicateRequestUuidAsync<TEntry, TEntryDTO>(ICollection<TEntry> entriesToInsert, DbSet<TEntryDTO> db, LookupDuplicatesOptions options, CancellationToken cancellationToken) where TEntry : RegistrationRequestEntry where TEntryDTO : Entities.RegistrationRequest
        {
            // The stored UUID data comes from GetByUuidAsync. After that load, the matching
            // against the batch is delegated to GetEntriesWithDuplicateRequestUuid with the same
            // options.
            IEnumerable<RegistrationUuidEntryContext> dataInDb = await GetByUuidAsync(db, cancellationToken).ConfigureAwait(false);
            IEnumerable<IGrouping<string, EntryPointer<TEntry>>> entriesWithDuplicateRequestUUID = GetEntriesWithDuplicateRequestUuid(entriesToInsert, dataInDb, options);

            return entriesWithDuplicateRequestUUID;
        }

    }
}
