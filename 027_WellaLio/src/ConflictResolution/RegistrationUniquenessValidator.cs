/*
 * Resolves unique-index conflicts that arise while storing document records for registration
 * requests and responses. The base resolver calls ApplyEntriesAsync with the pending entries, the
 * conflict kind and the clashing index groups, and the stored registrations behind those groups
 * are looked up through the database context. Request and response conflicts hand the pending
 * entries and stored matches to TryRemoveEntries with an equality test. They return its entries to
 * delete, or throw when it fails. Every other conflict kind throws an exception built from values
 * of the first stored registration found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using App.RegistrationSync;
using CashRegister;
using Commands;
using Exchange;
using WellaLio;
using WellaLio.Storage.Indexing;
using Replies;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution
{
#nullable enable

    internal sealed class RegistrationUniquenessValidator : EntryResolverBase<DocumentRecord>
    {
        /// <summary>
        /// Database context shared by both lookup methods to query stored registrations by request
        /// or response index.
        /// </summary>
        private readonly DatabaseContext gye;

        internal RegistrationUniquenessValidator(DatabaseContext databaseContext)
        {
            gye = databaseContext;
        }
        protected override async Task<OperationResult<DocumentRecord>> ApplyEntriesAsync(IReadOnlyCollection<DocumentRecord> entries, ApplyOptions operation, IReadOnlyCollection<EntryIndexGroup<DocumentRecord>> indexGroups, CancellationToken cancellationToken)
        {
            // Without conflicting index groups there is nothing to resolve, so an empty result is
            // returned before any query runs.
            if (!indexGroups.Any()) return OperationResult<DocumentRecord>.Empty;

            switch (operation)
            {
                case ApplyOptions.RequestConflict:
                    {
                        var registrations = await FindRequestRegistrationsAsync(indexGroups, cancellationToken).ConfigureAwait(false);
                        // Only pending entries of type RegistrationBase take part; other document
                        // records in the batch are ignored by this case.
                        var requests = entries.OfType<RegistrationBase>().ToReadOnlyCollection();

                        // A null pending entry never counts as matching a stored one. If removal
                        // fails, the first stored registration supplies the address named in the
                        // message.
                        if (!TryRemoveEntries(requests, registrations, static (a, b) => a?.IsSameAs(b, true) ?? false, out var result))
                        {
                            var first = registrations.First();
                            throw new UniqueConstraintStorageException($"Storing failed during {operation}. Duplicate type {typeof(RegistrationBase).Name} ({first.Address}) found.");
                        }

                        return new OperationResult<DocumentRecord>(result.EntriesToDelete);
                    }
                case ApplyOptions.ResponseConflict:
                    {
                        var registrations = await FindResponseRegistrationsAsync(indexGroups, cancellationToken).ConfigureAwait(false);
                        // Only pending entries of type ResponseBase take part, mirroring the
                        // request case above.
                        var responses = entries.OfType<ResponseBase>().ToReadOnlyCollection();

                        // Same flow as the request case, but stored and pending responses are
                        // compared with IsResponseEqual instead of IsSameAs.
                        if (!TryRemoveEntries(responses, registrations, static (a, b) => a?.IsResponseEqual(b, true) ?? false, out var result))
                        {
                            var first = registrations.First();
                            throw new UniqueConstraintStorageException($"Storing failed during {operation}. Duplicate type {typeof(ResponseBase).Name} ({first.Address}) found.");
                        }

                        return new OperationResult<DocumentRecord>(result.EntriesToDelete);
                    }
                case ApplyOptions.ExternalIdConflict:
                    {
                        // Only the first index group is examined; the first stored request behind
                        // it provides the cash register code and external id for the exception.
                        var indexGroup = indexGroups.First();
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        throw new DuplicateRegistrationRequestExternalIdStorageException((ORPCode)registered.CashRegisterCode, (ID)registered.ExternalId);
                    }
                case ApplyOptions.OriginConflict:
                    {
                        var indexGroup = indexGroups.First();
                        // The stored request's origin UUID is reported so the caller can see which
                        // origin is already registered.
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        throw new UniqueConstraintStorageException($"Storing failed during {operation} for {typeof(ResponseBase).Name} ({registered.OriginUUID}). Already registered with same origin.");
                    }
                case ApplyOptions.SendingCountConflict:
                    {
                        var indexGroup = indexGroups.First();
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        // Both the sending count and the origin of the stored request are
                        // reported, since this conflict concerns their combination.
                        throw new UniqueConstraintStorageException($"Storing failed during {operation} for {typeof(RegistrationBase).Name}. Already registered with same registration request number {registered.SendingCount} and origin {registered.OriginUUID}.");
                    }
                case ApplyOptions.RequestUuidConflict:
                    {
                        var indexGroup = indexGroups.First();
                        // This conflict is looked up through the response index, so the stored
                        // response's request UUID is reported.
                        var registered = await FindFirstResponseAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        throw new UniqueConstraintStorageException($"Storing failed during {operation} for {typeof(ResponseBase).Name}. Already registered for request {registered.RequestUUID}.");
                    }
                case ApplyOptions.ReceiptIdConflict:
                    {
                        var indexGroup = indexGroups.First();
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        // The cast goes through object so the compiler accepts the conversion. It
                        // throws InvalidCastException at runtime if the stored registration is not
                        // a ReceiptRequestEntry.
                        var receiptNumberId = ((ReceiptRequestEntry)(object)registered).GetReceiptNumberId();
                        throw new DuplicateReceiptRegistrationRequestReceiptIdStorageException(registered.CashRegisterCode, (ORPCode)registered.CashRegisterCode, receiptNumberId);
                    }
                case ApplyOptions.InternalIdConflict:
                    {
                        var indexGroup = indexGroups.First();
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        // Guid.Parse throws FormatException if the stored internal id is not a
                        // GUID string.
                        var internalId = Guid.Parse(registered.InternalId);
                        throw new DuplicateRegistrationRequestIdStorageException((ORPCode)registered.CashRegisterCode, internalId);
                    }
                case ApplyOptions.UuidConflict:
                    {
                        var indexGroup = indexGroups.First();
                        var registered = await FindFirstRequestAsync(indexGroup, cancellationToken).ConfigureAwait(false);
                        throw new DuplicateRegistrationRequestUuidStorageException(Guid.Parse(registered.UUID));
                    }
                default:
                    // Any conflict kind not listed above cannot be resolved here and fails with a
                    // generic message.
                    throw new UniqueConstraintStorageException($"Storing failed during {operation} for {typeof(ResponseBase).Name}.");
            }
        }
        /// <summary>
        /// Wraps the single group in a one-element array to reuse the batch lookup. It returns the
        /// first match, or null when nothing is found.
        /// </summary>
        private async Task<RegistrationBase> FindFirstRequestAsync(EntryIndexGroup<DocumentRecord> registrationRequest, CancellationToken cancellationToken)
        {
            var found = await FindRequestRegistrationsAsync(new EntryIndexGroup<DocumentRecord>[] { registrationRequest }, cancellationToken).ConfigureAwait(false);
            return found.FirstOrDefault();
        }
        private async Task<ResponseBase> FindFirstResponseAsync(EntryIndexGroup<DocumentRecord> registrationResponse, CancellationToken cancellationToken)
        {
            var found = await FindResponseRegistrationsAsync(new EntryIndexGroup<DocumentRecord>[] { registrationResponse }, cancellationToken).ConfigureAwait(false);
            return found.FirstOrDefault();
        }
        /// <summary>
        /// OfType keeps only groups whose runtime type is EntryIndexGroup&lt;RegistrationBase&gt;.
        /// Groups of other element types are skipped, so the result can be empty even when groups
        /// were passed.
        /// </summary>
        private async Task<IReadOnlyCollection<RegistrationBase>> FindRequestRegistrationsAsync(IEnumerable<EntryIndexGroup<DocumentRecord>> registrationRequests, CancellationToken cancellationToken)
        {
            return await QueryExtensions.FindAllAsync(registrationRequests.OfType<EntryIndexGroup<RegistrationBase>>().ToReadOnlyCollection(), gye.FindRegistrationsByRequestIdAsync, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Same as the request lookup, but it keeps EntryIndexGroup&lt;ResponseBase&gt; groups and
        /// queries the context by response id.
        /// </summary>
        private async Task<IReadOnlyCollection<ResponseBase>> FindResponseRegistrationsAsync(IEnumerable<EntryIndexGroup<DocumentRecord>> registrationResponses, CancellationToken cancellationToken)
        {
            return await QueryExtensions.FindAllAsync(registrationResponses.OfType<EntryIndexGroup<ResponseBase>>().ToReadOnlyCollection(), gye.FindRegistrationsByResponseIdAsync, cancellationToken).ConfigureAwait(false);
        }
    }
#nullable restore
}
