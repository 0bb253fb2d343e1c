using WellaLio.Core;
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
	class InsertBatchEntryOptions<TEntry> where TEntry: Entry
	{
		/// <summary>
		/// The default constructor initializes all members with a default value.
		/// </summary>
		public InsertBatchEntryOptions()
		{
			// Throw is the default, so duplicates are rejected unless a caller asks for another
			// strategy.
			ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
		}

		/// <summary>
		/// The duplication validation strategy.
		/// </summary>
		public ValidationIssueResolverStrategyAlias ValidationIssueResolverStrategy { get; set; }
	}

	sealed class InsertBatchEntryRegistrationsOptions : InsertBatchEntryOptions<RegistrationEntry>
	{
	}
}
