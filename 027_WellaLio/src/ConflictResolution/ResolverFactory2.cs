/*
 * Maps a ResolverKind to a new Access.ResolverBase over the given DatabaseContext. Context yields
 * DatabaseContextResolver, Entry yields EntryResolver, and any other value throws
 * ArgumentOutOfRangeException.
 */
using App.Printing2;
using Commands;
using DuplicateResolution;
using WellaLio.Storage.Indexing;

using System;
using WellaLio.Storage.Indexing.Domain;

namespace ConflictResolution;

internal static class ResolverFactory2
{
    public static Access.ResolverBase Create(ResolverKind configurationId, DatabaseContext databaseContext)
    {
        return configurationId switch
        {
            ResolverKind.Context => new DatabaseContextResolver(databaseContext),
            ResolverKind.Entry => new EntryResolver(databaseContext),
            _ => throw new ArgumentOutOfRangeException(nameof(configurationId))
        };
    }
}
