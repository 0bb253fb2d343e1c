/*
 * Gathers the settings for one batch insert: whether to validate, whether validation stops at the
 * first issue, an optional caller transaction, and a per-entry-kind options object for
 * registrations, unknowns, backups, certificates and identities, each defaulting to the Throw
 * strategy.
 */
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
	sealed class InsertBatchOptions
	{
		/// <summary>
		/// Defaults lean strict: validation runs, stops at the first issue, and every kind throws
		/// on an issue, while Transaction stays null.
		/// </summary>
		internal InsertBatchOptions()
		{
			SkipValidation = false;
			StopOnFirstValidationIssue = true;
			Registrations = new InsertBatchEntryRegistrationsOptions();
			Unknowns = CreateDefaultOptions<UnknownEntry>();
			Backups = CreateDefaultOptions<BackupEntry>();
			Certificates = CreateDefaultOptions<CertificateEntry>();
			Identities = CreateDefaultOptions<IdentityEntry>();
		}

		public bool SkipValidation { get; set; }

		public bool StopOnFirstValidationIssue { get; set; }

		public DbTransaction Transaction { get; set; }

		public InsertBatchEntryRegistrationsOptions Registrations { get; }
		public InsertBatchEntryOptions<UnknownEntry> Unknowns { get; }
		public InsertBatchEntryOptions<BackupEntry> Backups { get; }
		public InsertBatchEntryOptions<CertificateEntry> Certificates { get; }
		public InsertBatchEntryOptions<IdentityEntry> Identities { get; }

		static InsertBatchEntryOptions<TEntry> CreateDefaultOptions<TEntry>() where TEntry: Entry
		{
			return new InsertBatchEntryOptions<TEntry>
			{
				ValidationIssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw
			};
		}
	}
}
