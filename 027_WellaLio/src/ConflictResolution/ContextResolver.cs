/*
 * Resolves DocumentRecord batches by handing the request to a ResolverBase.
 */
using Access;
using App.RegistrationSync;
using CashRegister;
using Commands;
using Exchange;

namespace ConflictResolution;

internal sealed class ContextResolver : IBatchResolver<DocumentRecord>
{
    /// <summary>
    /// The request goes straight to the given resolver, and its result comes back unchanged.
    /// </summary>
    public async Task<ValidationOutcome<DocumentRecord>> ResolveAsync(ResolveRequest request, Access.ResolverBase resolver, CancellationToken cancellationToken)
    {
        return await resolver.ResolveAsync(request, cancellationToken).ConfigureAwait(false);
    }

    Task<ValidationOutcome<DocumentRecord>> IBatchResolver<DocumentRecord>.ResolveBatch(EntryValidationResult<DocumentRecord> validationResult, EntryStore<DocumentRecord> store, CancellationToken cancellationToken)
    {
        // The casts go through object, so they compile for any types but throw
        // InvalidCastException before resolving if the runtime types don't match.
        return ResolveAsync((ResolveRequest)(object)validationResult, (Access.ResolverBase)(object)store, cancellationToken);
    }
}
