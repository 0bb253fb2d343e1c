/*
 * Chooses the resolver strategy for unknown entries by alias, creating a new instance per call
 * bound to the given context so it works inside the insert's transaction.
 */
using WellaLio.Storage.Indexing.Domain;
using System;

// ReSharper disable once CheckNamespace
namespace WellaLio.Storage.Indexing.Services
{
	// ReSharper disable once CheckNamespace
	// ReSharper disable once InconsistentNaming
	sealed class UnknownEntryValidationIssueResolverStrategyProvider : EntryValidationIssueResolverStrategyProvider<UnknownEntry>
	{
		public override IInsertBatchValidationIssueResolverStrategy<UnknownEntry> GetStrategy(ValidationIssueResolverStrategyAlias alias, DatabaseContext databaseContext)
		{
			IInsertBatchValidationIssueResolverStrategy<UnknownEntry> strategy;

			switch (alias)
			{
				case ValidationIssueResolverStrategyAlias.Throw:
					strategy = new ThrowInsertBatchUnknownEntryValidationIssueResolverStrategy(databaseContext);
					break;
				case ValidationIssueResolverStrategyAlias.Default:
					strategy = new DefaultInsertBatchUnknownEntryValidationIssueResolverStrategy(databaseContext);
					break;
				// Aliases other than Throw and Default have no strategy here and raise
				// NotImplementedException, which aborts the insert before any row is written.
				default:
					throw new NotImplementedException();
			}

			return strategy;
		}
	}
}
