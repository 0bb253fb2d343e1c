/*
 * Adds a helper for subclasses that resolves a group of duplicate entries sharing one address. It
 * hands the decision to the base class's equal-duplicates rule and turns a failed resolution into
 * a storage exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal abstract class DefaultDuplicateEntryResolverStrategy<TEntry> : DuplicateEntryResolverStrategy<TEntry> where TEntry : Entry
    {
        protected virtual DuplicateEntryResolverStrategyResolveResult<T> ResolveEntriesWithDuplicateAddress<T>(IReadOnlyCollection<T> entriesToInsert, IReadOnlyCollection<T> entries, Func<T, T, bool> equalityComparer) where T : TEntry
        {
            if (entries.Any() == false)
            {
                return DuplicateEntryResolverStrategyResolveResult<T>.Empty;
            }

            // Every entry in the group must carry the same Address; for example, addresses X, X, Y
            // give two distinct values and an ArgumentException.
            if (entries.Select(i => i.Address).Distinct().Count() != 1)
            {
                throw new ArgumentException("Entries must have same address to be resolved.", nameof(entries));
            }

            // A false result means the group's members differ or their saved Ids disagree.
            if (TryResolveEqualDuplicateEntries(entriesToInsert, entries, equalityComparer, out var result) == false)
            {
                throw new StorageException("Unable to resolve entries with duplicate address.");
            }

            return result;
        }
    }
}
