/*
 * Maps a backup strategy alias to a new resolver strategy built on the caller's context, so the
 * strategy queries through the same context and transaction as the insert.
 */
using WellaLio.Storage.Indexing.Domain;
using System;

// ReSharper disable once CheckNamespace
namespace WellaLio.Storage.Indexing.Services
{
	// ReSharper disable once CheckNamespace
	// ReSharper disable once InconsistentNaming
	sealed class BackupEntryValidationIssueResolverStrategyProvider : EntryValidationIssueResolverStrategyProvider<BackupEntry>
	{
		public override IInsertBatchValidationIssueResolverStrategy<BackupEntry> GetStrategy(ValidationIssueResolverStrategyAlias alias, DatabaseContext databaseContext)
		{
			IInsertBatchValidationIssueResolverStrategy<BackupEntry> strategy;

			switch (alias)
			{
				case ValidationIssueResolverStrategyAlias.Throw:
					strategy = new ThrowInsertBatchBackupEntryValidationIssueResolverStrategy(databaseContext);
					break;
				case ValidationIssueResolverStrategyAlias.Default:
					strategy = new DefaultInsertBatchBackupEntryValidationIssueResolverStrategy(databaseContext);
					break;
				// Only Throw and Default are supported; any other alias throws
				// NotImplementedException.
				default:
					throw new NotImplementedException();
			}

			return strategy;
		}
	}
}
