/*
 * Chooses the entry store for a resolver kind, with both choices built on the same database
 * context.
 */
using System;
using Access;
using App.RegistrationSync;
using Commands;
using WellaLio.Storage.Indexing;
using Storage;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution;

internal sealed class ResolverFactory : EntryProviderBase<FreeSpaceEntry>
{
    public override EntryStore<FreeSpaceEntry> CreateStore(ResolverKind kind, DatabaseContext context)
    {
        // Strict maps to ThrowingResolverForG and Permissive to UnknownResolverFactory, and any
        // other enum value throws ArgumentOutOfRangeException.
        EntryStore<FreeSpaceEntry> store = kind switch
        {
            ResolverKind.Strict => new ThrowingResolverForG(context),
            ResolverKind.Permissive => new UnknownResolverFactory(context),
            _ => throw new ArgumentOutOfRangeException(nameof(kind))
        };

        return store;
    }
}
