/*
 * Turns a document validation result into a change set. Valid results pass straight through.
 * Otherwise duplicates go to the reconciler, leftover unmatched responses become deletions, and
 * the inserts and deletions are diffed into the returned outcome. Both explicit interface members
 * cast their input to DocumentValidationResult, so any other request type fails at the cast.
 */
using WellaLio.Storage.Indexing.Domain;
namespace App.Printing2;

using global::WellaLio.Storage.Indexing;
using Access;
using App.Printing.Storage;
using App.RegistrationSync;
using CashRegister;
using CollectionExtensions;
using Commands;
using Exchange;
using Resolution;

internal sealed class EntryResolver : ResolverBase, EntryStore<DocumentRecord>, IEntryProcessor
{
	private readonly RegistrationReconciler _reconciler;

	internal EntryResolver(DatabaseContext dbContext) => _reconciler = new(dbContext);

	Type IEntryProcessor.EntryType => typeof(DocumentRecord);

	public async Task<ValidationOutcome<DocumentRecord>> ResolveAsync(DocumentValidationResult request, CancellationToken cancellationToken)
	{
		// A valid request needs no reconciliation, so it is wrapped as is, with no computed
		// changes.
		if (request.IsValid) return ValidationOutcome<DocumentRecord>.Create((EntryValidationResult<DocumentRecord>)request);

		var entriesToDelete = new List<DocumentRecord>();

		if (request.Duplicates.Count > 0)
		{
			var plan = await _reconciler.ValidateBatch(request.EntriesToInsert, request.Duplicates, cancellationToken).ConfigureAwait(false);

			// Unmatched responses are filtered against the plan's deleted entries before the
			// request is rebuilt.
			var unmatched = EnumerableExtensions.ExceptOfType<ResponseBase, DocumentRecord>(request.UnmatchedResponses, plan.DeletedEntries);

			// The request is replaced so the steps below see the reconciled inserts, unmatched
			// responses and duplicates rather than the original ones.
			request = new DocumentValidationResult(plan.EntriesToInsert, unmatched, plan.Duplicates);

			entriesToDelete.AddRange(plan.EntriesToDelete);
		}

		// When duplicates were present, this reads the rebuilt request's filtered list, not the
		// caller's.
		if (request.UnmatchedResponses.Count > 0)
		{
			entriesToDelete.AddRange(request.UnmatchedResponses);
		}

		var changes = EntryDiff.Compute<DocumentRecord>(request.EntriesToInsert, entriesToDelete);

		return new ValidationOutcome<DocumentRecord>(request, changes);
	}

	Task<ValidationOutcome<DocumentRecord>> EntryStore<DocumentRecord>.ResolveAsync(EntryValidationResult<DocumentRecord> request, CancellationToken cancellationToken)
	{
		return ResolveAsync((DocumentValidationResult)request, cancellationToken);
	}

	async Task<ProcessResult> IEntryProcessor.ProcessEntry(ProcessRequest request, CancellationToken cancellationToken)
	{
		return await ResolveAsync((DocumentValidationResult)request, cancellationToken).ConfigureAwait(false);
	}
}
