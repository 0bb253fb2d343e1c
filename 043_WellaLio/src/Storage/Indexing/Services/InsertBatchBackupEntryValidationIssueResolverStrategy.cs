/*
 * Resolves duplicate-address conflicts for batches of BackupEntry before insertion. Each outer
 * wrapper passes a per-entry duplicate resolver, built on the same DatabaseContext, to a generic
 * batch base class. The default resolver receives pointers to stored duplicates and loads them
 * through FindBackupsByIdAsync. The throwing resolver receives the stored duplicates already
 * loaded and rejects the batch when they do not match the entries being inserted. Both resolvers
 * compare entries with BackupEntry.Equals(x, y, true) and handle only the BackupAddress index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;

namespace WellaLio.Storage.Indexing.Services
{
  /// <summary>
  /// Binds the generic throwing batch resolver to BackupEntry by giving it a
  /// ThrowDuplicateBackupEntryResolverStrategy over the given context.
  /// </summary>
  internal sealed class ThrowInsertBatchBackupEntryValidationIssueResolverStrategy : ThrowInsertBatchValidationIssueResolverStrategy<BackupEntry>
  {
    internal ThrowInsertBatchBackupEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
      : base(new ThrowDuplicateBackupEntryResolverStrategy(databaseContext))
    {
    }
  }

  /// <summary>
  /// Binds the generic default batch resolver to BackupEntry by giving it a
  /// DefaultDuplicateBackupEntryResolverStrategy over the same context.
  /// </summary>
  internal sealed class DefaultInsertBatchBackupEntryValidationIssueResolverStrategy : DefaultInsertBatchValidationIssueResolverStrategy<BackupEntry>
  {
    public DefaultInsertBatchBackupEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
      : base(new DefaultDuplicateBackupEntryResolverStrategy(databaseContext))
    {
    }
  }

  /// <summary>
  /// Accepts a batch whose stored duplicates are all equal to the entries being inserted; only the
  /// BackupAddress index is handled.
  /// </summary>
  internal sealed class DefaultDuplicateBackupEntryResolverStrategy : DefaultDuplicateEntryResolverStrategy<BackupEntry>
  {
    private readonly DatabaseContext databaseContext;

    internal DefaultDuplicateBackupEntryResolverStrategy(DatabaseContext databaseContext)
    {
      this.databaseContext = databaseContext;
    }

    /// <summary>
    /// Any index other than BackupAddress throws ArgumentOutOfRangeException.
    /// </summary>
    protected override async Task<DuplicateEntryResolverStrategyResolveResult<BackupEntry>> ResolveAsync(IReadOnlyCollection<BackupEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<IEntryPointer<BackupEntry>> entries, CancellationToken cancellationToken)
    {
      switch (index)
      {
        case DuplicateEntryLookupIndex.BackupAddress:
          // The pointers only reference stored rows. Those rows are loaded by passing
          // FindBackupsByIdAsync to FetchEntriesAsync, so they can be compared with the entries
          // being inserted.
          var duplicates = await entries.FetchEntriesAsync(databaseContext.FindBackupsByIdAsync, cancellationToken).ConfigureAwait(false);
          // The base class ResolveEntriesWithDuplicateAddress decides the outcome. This strategy
          // supplies only the equality rule, which is BackupEntry.Equals with its third argument
          // set to true.
          return ResolveEntriesWithDuplicateAddress(entriesToInsert, duplicates, (x, y) => BackupEntry.Equals(x, y, true));

        default:
          throw new ArgumentOutOfRangeException(nameof(index));
      }
    }
  }

  /// <summary>
  /// Throws UniqueConstraintStorageException when a stored backup on the BackupAddress index
  /// differs from the one being inserted; identical ones are accepted.
  /// </summary>
  internal sealed class ThrowDuplicateBackupEntryResolverStrategy : ThrowDuplicateEntryResolverStrategy<BackupEntry>
  {
    private readonly DatabaseContext databaseContext;

    internal ThrowDuplicateBackupEntryResolverStrategy(DatabaseContext databaseContext)
    {
      this.databaseContext = databaseContext;
    }

    private DuplicateEntryResolverStrategyResolveResult<BackupEntry> Resolve(IReadOnlyCollection<BackupEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<BackupEntry> duplicates)
    {
      DuplicateEntryResolverStrategyResolveResult<BackupEntry> result;

      switch (index)
      {
        case DuplicateEntryLookupIndex.BackupAddress:
          // When the base helper reports that the stored duplicates cannot be resolved as equal
          // entries, the whole batch is rejected with an exception and no result is returned.
          if (!TryResolveEqualDuplicateEntries(entriesToInsert, duplicates, (x, y) => BackupEntry.Equals(x, y, true), out result))
          {
            // Only the first stored duplicate appears in the message, even if several differ. If
            // the duplicates collection were empty, First() would throw InvalidOperationException
            // instead.
            var duplicate = duplicates.First();
            throw new Core.Exceptions.UniqueConstraintStorageException($"Bol nájdený duplicitný záznam pre index '{index}' záznamu " +
              $"'{duplicate.GetType().Name}' s hodnotou '{duplicate.Address}'.");
          }
          break;

        default:
          // Any index other than BackupAddress gets whatever exception the base class builds in
          // GetDefaultException.
          throw GetDefaultException(index);
      }

      return result;
    }

    protected override Task<DuplicateEntryResolverStrategyResolveResult<BackupEntry>> ResolveAsync(IReadOnlyCollection<BackupEntry> entriesToInsert, DuplicateEntryLookupIndex index, IReadOnlyCollection<BackupEntry> duplicateEntries, CancellationToken cancellationToken)
    {
      // Resolve is synchronous, so Task.Run moves it to the thread pool. The token can cancel the
      // task only before it starts, and exceptions thrown by Resolve surface when the returned
      // task is awaited.
      return Task.Run(() => Resolve(entriesToInsert, index, duplicateEntries), cancellationToken);
    }

    /// <summary>
    /// Gives the base class the stored backups for the given ids, using the same context query that
    /// the default strategy uses.
    /// </summary>
    protected override async Task<IReadOnlyCollection<BackupEntry>> FetchEntriesByIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
      return await databaseContext.FindBackupsByIdAsync(ids, cancellationToken).ConfigureAwait(false);
    }
  }
}
