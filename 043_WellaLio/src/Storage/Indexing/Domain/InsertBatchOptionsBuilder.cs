/*
 * Fluent builder that fills one InsertBatchOptions instance created at construction. Each setter
 * mutates it and returns the builder so calls can be chained, and Build hands back that same
 * instance.
 */
namespace WellaLio.Storage.Indexing.Domain
{
	internal sealed class InsertBatchOptionsBuilder
	{
		readonly InsertBatchOptions options;

		public InsertBatchOptionsBuilder()
		{
			options = new InsertBatchOptions();
		}

		public InsertBatchOptionsBuilder SetStopOnFirstValidationIssue(bool value)
		{
			options.StopOnFirstValidationIssue = value;
			return this;
		}

		public InsertBatchOptionsBuilder SetSkipValidation(bool value)
		{
			options.SkipValidation = value;
			return this;
		}

		/// <summary>
		/// Sets the Throw strategy on all five per-kind groups: registrations, unknowns, backups,
		/// certificates and identities.
		/// </summary>
		public InsertBatchOptionsBuilder SetThrowValidationIssueResolverStrategies()
		{
			options.Registrations.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
			options.Unknowns.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
			options.Backups.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
			options.Certificates.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
			options.Identities.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
			return this;
		}

		/// <summary>
		/// Sets the same five groups to Default; whichever of this and the Throw setter runs last
		/// wins.
		/// </summary>
		public InsertBatchOptionsBuilder SetDefaultValidationIssueResolverStrategies()
		{
			options.Registrations.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Default;
			options.Unknowns.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Default;
			options.Backups.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Default;
			options.Certificates.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Default;
			options.Identities.ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Default;
			return this;
		}

		/// <summary>
		/// Returns the shared instance rather than a copy, so setter calls after Build change
		/// options already handed out.
		/// </summary>
		public InsertBatchOptions Build()
		{
			return options;
		}
	}
}
