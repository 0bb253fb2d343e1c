/*
 * Routes both the untyped IEntryProcessor entry point and the EntryStore<TEntry> resolve call into
 * one abstract ResolveAsync that takes the concrete TInput. Both explicit implementations cast
 * their argument to TInput, so an argument of any other runtime type throws InvalidCastException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Access;
using App.RegistrationSync;
using Commands;
using Exchange;

namespace Resolution;

internal abstract class ResolverBase<TInput, TEntry> : EntryStore<TEntry>, IEntryProcessor
    where TInput : EntryValidationResult<TEntry>
    where TEntry : StorageEntry
{
    internal ResolverBase()
    {
    }

    public abstract Task<ValidationOutcome<TEntry>> ResolveAsync(TInput validationResult, CancellationToken cancellationToken);

    Type IEntryProcessor.EntryType => typeof(TEntry);

    async Task<EntryCommandResult> IEntryProcessor.ProcessEntry(EntryCommand command, CancellationToken cancellationToken)
    {
        // The awaited ValidationOutcome<TEntry> is returned as an EntryCommandResult, so it must
        // be assignable to that type.
        return await ResolveAsync((TInput)command, cancellationToken).ConfigureAwait(false);
    }

    async Task<ValidationOutcome<TEntry>> EntryStore<TEntry>.ResolveAsync(EntryValidationResult<TEntry> validationResult,
        CancellationToken cancellationToken)
    {
        return await ResolveAsync((TInput)validationResult, cancellationToken).ConfigureAwait(false);
    }
}
