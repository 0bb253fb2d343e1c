/*
 * Resolves unique-index collisions for registration entries found during a batch insert, branching
 * on which index clashed. For the request and response address indexes it loads the stored entries
 * behind the pointers and tries to pair them with equal entries in the batch, ignoring ids. A full
 * pairing yields a list of entries to delete; otherwise it throws. Every other index ends in an
 * exception built from the stored entry behind the first pointer. Local fetch helpers filter the
 * pointers by request or response type and load them through the database context.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;
using WellaLio.Storage.Indexing.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services;

internal sealed class ThrowDuplicateRegistrationEntryResolverStrategy
    : DefaultDuplicateEntryResolverStrategy<RegistrationEntry>
{
    /// <summary>
    /// The local fetch helpers capture this field; it supplies the lookup-by-id delegates for
    /// request and response entries.
    /// </summary>
    private readonly DatabaseContext databaseContext;

    internal ThrowDuplicateRegistrationEntryResolverStrategy(DatabaseContext databaseContext)
    {
        this.databaseContext = databaseContext;
    }

    protected override async Task<DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>> ResolveAsync(IReadOnlyCollection<RegistrationEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<RegistrationEntry>> entries, CancellationToken cancellationToken)
    {
        // An empty pointer set returns the shared Empty result before any index handling, so none
        // of the cases below throw for it.
        if (entries.Count == 0)
        {
            return DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>.Empty;
        }

        switch (index)
        {
            case DuplicateEntryLookupIndex.RequestAddress:
                {
                    var entityEntries = await FetchRegistrationRequestEntriesAsync(entries, cancellationToken).ConfigureAwait(false);

                    // The comparer compares with skipIdCheck, so a batch entry can match a stored
                    // one that differs only by id, and a null batch entry counts as not equal. If
                    // the entries cannot be paired, a unique-constraint exception is thrown that
                    // cites the first stored entry's address.
                    if (!TryResolveEqualDuplicateEntries(entriesToInsert.OfType<RegistrationRequestEntry>().ToReadOnlyCollection(),
                        entityEntries,
                        (x, y) => x?.Equals(y, skipIdCheck: true) ?? false,
                        out var resolveResult))
                    {
                        var firstEntry = entityEntries.First();

                        throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                            + $"'{typeof(RegistrationRequestEntry).Name}' s hodnotou '{firstEntry.Address}'.");
                    }

                    // The result deletes whatever the pairing step reported plus every stored
                    // entry fetched for the pointers, with no de-duplication. For example, one
                    // reported entry and two fetched entries give three deletions.
                    var entriesToDelete = resolveResult.EntriesToDelete.ToList();
                    entriesToDelete.AddRange(entityEntries);

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(entriesToDelete);
                }
            case DuplicateEntryLookupIndex.ResponseAddress:
                {
                    // This follows the same flow as the request-address case, but only response
                    // pointers are fetched and matched against response entries from the batch.
                    var entityEntries = await FetchRegistrationResponseEntriesAsync(entries, cancellationToken).ConfigureAwait(false);

                    if (!TryResolveEqualDuplicateEntries(entriesToInsert.OfType<RegistrationResponseEntry>().ToReadOnlyCollection(),
                        entityEntries,
                        (x, y) => x?.Equals(y, skipIdCheck: true) ?? false,
                        out var resolveResult))
                    {
                        var firstEntry = entityEntries.First();

                        throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                            + $"'{typeof(RegistrationResponseEntry).Name}' s hodnotou '{firstEntry.Address}'.");
                    }

                    var entriesToDelete = resolveResult.EntriesToDelete.ToList();
                    entriesToDelete.AddRange(entityEntries);

                    return new DuplicateEntryResolverStrategyResolveResult<RegistrationEntry>(entriesToDelete);
                }
            // From here on every case throws. Only the first pointer is fetched, so the exception
            // reports one collision even when several pointers were passed.
            case DuplicateEntryLookupIndex.RequestExternalId:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    // CashRegisterCode and ExternalId are cast to the core ORPCode and ID types
                    // that the exception takes.
                    throw new DuplicateRegistrationRequestExternalIdStorageException((ORPCode)entityEntry.CashRegisterCode,
                        (Core.Data.ID)entityEntry.ExternalId);
                }
            case DuplicateEntryLookupIndex.RequestInternalId:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);
                    // Guid.Parse throws FormatException if the stored InternalId string is not a
                    // GUID, and that exception then surfaces instead of the duplicate one.
                    var internalId = Guid.Parse(entityEntry.InternalId);

                    throw new DuplicateRegistrationRequestIdStorageException((ORPCode)entityEntry.CashRegisterCode,
                        internalId);
                }
            case DuplicateEntryLookupIndex.RequestReceiptNumber:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    // The explicit cast requires the stored request to be a
                    // ReceiptRegistrationRequestEntry; any other request type throws
                    // InvalidCastException here.
                    var receiptNumber = ((ReceiptRegistrationRequestEntry)entityEntry).GetReceiptNumberId();

                    throw new DuplicateReceiptRegistrationRequestReceiptIdStorageException(entityEntry.CashRegisterCode,
                        (ORPCode)entityEntry.CashRegisterCode,
                        receiptNumber);
                }
            case DuplicateEntryLookupIndex.RequestUuid:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    throw new DuplicateRegistrationRequestUuidStorageException(Guid.Parse(entityEntry.UUID));
                }
            case DuplicateEntryLookupIndex.RequestOriginUuid:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                        + $"'{typeof(RegistrationResponseEntry).Name}' s hodnotou '{entityEntry.OriginUUID}'.");
                }
            case DuplicateEntryLookupIndex.RequestOriginUuidSendingCount:
                {
                    var entryToInsert = entries.First();
                    var entityEntry = await FetchRegistrationRequestEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    // The message reports both SendingCount and OriginUUID, because this index
                    // collides on their combination rather than on either value alone.
                    throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                        + $"'{typeof(RegistrationRequestEntry).Name}' "
                        + $"s kombináciou hodnotôt {nameof(RegistrationRequestEntry.SendingCount)} = {entityEntry.SendingCount} "
                        + $"a {nameof(RegistrationRequestEntry.OriginUUID)} = {entityEntry.OriginUUID}");
                }
            case DuplicateEntryLookupIndex.ResponseRequestUuid:
                {
                    var entryToInsert = entries.First();
                    // This is a response-side index, so the response fetch helper is used and the
                    // stored entry's RequestUUID goes into the message.
                    var entityEntry = await FetchRegistrationResponseEntryAsync(entryToInsert, cancellationToken).ConfigureAwait(false);

                    throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                        + $"'{typeof(RegistrationResponseEntry).Name}' "
                        + $"s hodnotou '{entityEntry.RequestUUID}'.");
                }
            default:
                // Any index value without its own case lands here and throws a generic
                // unique-constraint exception that carries no value.
                throw new UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu "
                    + $"'{typeof(RegistrationResponseEntry).Name}'");
        }

        // Wraps the single pointer in an array, reuses the batch fetch and takes the first loaded
        // entry, or null when none was loaded.
        async Task<RegistrationRequestEntry?> FetchRegistrationRequestEntryAsync(IEntryPointer<RegistrationEntry> entryPointer,
            CancellationToken cancellationToken)
        {
            return (await FetchRegistrationRequestEntriesAsync(new[] { entryPointer }, cancellationToken).ConfigureAwait(false))
                .FirstOrDefault();
        }

        async Task<RegistrationResponseEntry?> FetchRegistrationResponseEntryAsync(IEntryPointer<RegistrationEntry> entryPointer,
            CancellationToken cancellationToken)
        {
            return (await FetchRegistrationResponseEntriesAsync(new[] { entryPointer }, cancellationToken).ConfigureAwait(false))
                .FirstOrDefault();
        }

        // OfType keeps only request pointers, so response pointers are dropped and a mixed set
        // loads just its request entries. The rest go to FetchEntriesAsync with
        // FindRegistrationsByRequestIdAsync as the lookup.
        async Task<IReadOnlyCollection<RegistrationRequestEntry>> FetchRegistrationRequestEntriesAsync(IEnumerable<IEntryPointer<RegistrationEntry>> entryPointers,
                CancellationToken cancellationToken)
        {
            return await entryPointers.OfType<IEntryPointer<RegistrationRequestEntry>>().ToReadOnlyCollection()
                .FetchEntriesAsync(databaseContext.FindRegistrationsByRequestIdAsync, cancellationToken)
                .ConfigureAwait(false);
        }

        async Task<IReadOnlyCollection<RegistrationResponseEntry>> FetchRegistrationResponseEntriesAsync(IEnumerable<IEntryPointer<RegistrationEntry>> entryPointers,
                CancellationToken cancellationToken)
        {
            // Mirrors the request helper, keeping only response pointers and passing
            // FindRegistrationsByResponseIdAsync as the lookup.
            return await entryPointers.OfType<IEntryPointer<RegistrationResponseEntry>>().ToReadOnlyCollection()
                .FetchEntriesAsync(databaseContext.FindRegistrationsByResponseIdAsync, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
