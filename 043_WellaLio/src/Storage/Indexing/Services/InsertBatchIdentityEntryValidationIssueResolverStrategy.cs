/*
 * Validates and resolves duplicate-address conflicts for batches of IdentityEntry. The validator
 * runs an address lookup against a queryable of Identity and tags each group of matching entry
 * pointers with the IdentityAddress index. The resolvers act on those groups. The default resolver
 * loads the pointed-to entries through FindIdentitiesByIdAsync and accepts equal duplicates. The
 * throwing resolver works on already-loaded duplicates and raises UniqueConstraintStorageException
 * when they are not equal. Both resolvers use IdentityEntry.Equals(x, y, true), and any other
 * index makes them throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
  internal sealed class InsertBatchIdentityEntryValidator : InsertBatchEntryValidator<IdentityEntry>
  {
    /// <summary>
    /// This queryable is passed unchanged to the address lookup helper on every
    /// LookupDuplicatesAsync call.
    /// </summary>
    private readonly IQueryable<Identity> identities;

    public InsertBatchIdentityEntryValidator(IQueryable<Identity> identities)
    {
      this.identities = identities;
    }

    protected override async Task<IEnumerable<DuplicateEntryLookupIndexResult<IdentityEntry>>> LookupDuplicatesAsync(IEnumerable<IdentityEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken)
    {
      // The result starts as an empty list, so a batch with no stored duplicates returns an empty
      // sequence rather than null.
      var result = new List<DuplicateEntryLookupIndexResult<IdentityEntry>>();
      // The helper returns one collection of entry pointers per duplicated address. The options
      // are passed through to it untouched.
      var entriesWithDuplicateEntries = await DuplicateEntryLookupHelper.GetEntryPointersWithDuplicateAddressAsync(identities, entriesToInsert, options, cancellationToken).ConfigureAwait(false);

      foreach (var entries in entriesWithDuplicateEntries)
      {
        // Each group is tagged IdentityAddress because that is the only index both identity
        // resolvers handle. A group with any other tag would reach their throwing default branch.
        var indexResult = new DuplicateEntryLookupIndexResult<IdentityEntry>(DuplicateEntryLookupIndex.IdentityAddress, entries);
        result.Add(indexResult);
      }

      return result;
    }
  }

  /// <summary>
  /// Binds the generic throwing batch resolver to IdentityEntry through
  /// ThrowDuplicateIdentityEntryResolverStrategy over the given context.
  /// </summary>
  internal sealed class ThrowInsertBatchIdentityEntryValidationIssueResolverStrategy : ThrowInsertBatchValidationIssueResolverStrategy<IdentityEntry>
  {
    internal ThrowInsertBatchIdentityEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
      : base(new ThrowDuplicateIdentityEntryResolverStrategy(databaseContext))
    {
    }
  }

  /// <summary>
  /// Binds the generic default batch resolver to IdentityEntry through
  /// DefaultDuplicateIdentityEntryResolverStrategy over the given context.
  /// </summary>
  internal sealed class DefaultInsertBatchIdentityEntryValidationIssueResolverStrategy : DefaultInsertBatchValidationIssueResolverStrategy<IdentityEntry>
  {
    public DefaultInsertBatchIdentityEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
      : base(new DefaultDuplicateIdentityEntryResolverStrategy(databaseContext))
    {
    }
  }

  /// <summary>
  /// Accepts a batch whose stored duplicates equal the entries being inserted, comparing them with
  /// IdentityEntry.Equals(x, y, true). It handles only the IdentityAddress index.
  /// </summary>
  internal sealed class DefaultDuplicateIdentityEntryResolverStrategy : DefaultDuplicateEntryResolverStrategy<IdentityEntry>
  {
    private readonly DatabaseContext databaseContext;

    internal DefaultDuplicateIdentityEntryResolverStrategy(DatabaseContext databaseContext)
    {
      this.databaseContext = databaseContext;
    }

    protected override async Task<DuplicateEntryResolverStrategyResolveResult<IdentityEntry>> ResolveAsync(IReadOnlyCollection<IdentityEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<IdentityEntry>> entries, CancellationToken cancellationToken)
    {
      switch (index)
      {
        case DuplicateEntryLookupIndex.IdentityAddress:
          // The pointers are turned into stored IdentityEntry rows by passing
          // FindIdentitiesByIdAsync to FetchEntriesAsync before any comparison is made.
          var duplicates = await entries.FetchEntriesAsync(databaseContext.FindIdentitiesByIdAsync, cancellationToken).ConfigureAwait(false);
          return ResolveEntriesWithDuplicateAddress(entriesToInsert, duplicates, (x, y) => IdentityEntry.Equals(x, y, true));

        default:
          // The validator above only produces IdentityAddress groups, so this branch is reached
          // only when groups come from some other source.
          throw new ArgumentOutOfRangeException(nameof(index));
      }
    }
  }

  /// <summary>
  /// Raises UniqueConstraintStorageException when stored identities on the IdentityAddress index
  /// cannot be resolved as equal to the ones being inserted.
  /// </summary>
  internal sealed class ThrowDuplicateIdentityEntryResolverStrategy : ThrowDuplicateEntryResolverStrategy<IdentityEntry>
  {
    private readonly DatabaseContext databaseContext;

    internal ThrowDuplicateIdentityEntryResolverStrategy(DatabaseContext databaseContext)
    {
      this.databaseContext = databaseContext;
    }

    private DuplicateEntryResolverStrategyResolveResult<IdentityEntry> Resolve(IReadOnlyCollection<IdentityEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IdentityEntry> duplicates)
    {
      DuplicateEntryResolverStrategyResolveResult<IdentityEntry> result;

      switch (index)
      {
        case DuplicateEntryLookupIndex.IdentityAddress:
          // When TryResolveEqualDuplicateEntries fails, the batch is rejected here instead of
          // returning a result.
          if (!TryResolveEqualDuplicateEntries(entriesToInsert, duplicates, (x, y) => IdentityEntry.Equals(x, y, true), out result))
          {
            // Only the first duplicate's address is reported. An empty duplicates collection would
            // make First() throw InvalidOperationException.
            var duplicate = duplicates.First();
            throw new Core.Exceptions.UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu " +
              $"'{duplicate.GetType().Name}' s hodnotou '{duplicate.Address}'.");
          }
          break;

        default:
          // Other indexes are rejected with the exception that the base class produces in
          // GetDefaultException.
          throw GetDefaultException(index);
      }

      return result;
    }

    protected override Task<DuplicateEntryResolverStrategyResolveResult<IdentityEntry>> ResolveAsync(IReadOnlyCollection<IdentityEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IdentityEntry> duplicateEntries, CancellationToken cancellationToken)
    {
      // Runs the synchronous Resolve on the thread pool. Cancellation is honoured only before the
      // task starts, and any exception from Resolve surfaces when the caller awaits the task.
      return Task.Run(() => Resolve(entriesToInsert, index, duplicateEntries), cancellationToken);
    }

    /// <summary>
    /// Gives the base class the stored identities for the given ids through the same context query
    /// that the default strategy uses.
    /// </summary>
    protected override async Task<IReadOnlyCollection<IdentityEntry>> FetchEntriesByIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
      return (await databaseContext.FindIdentitiesByIdAsync(ids, cancellationToken).ConfigureAwait(false));
    }
  }
}
