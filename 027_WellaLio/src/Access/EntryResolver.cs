/*
 * Builds an entry change plan for type T by passing the pending saves and grouped updates to the
 * injected batch validator.
 */
using App.RegistrationSync;
using Exchange;

namespace Access;

#nullable enable

internal partial class EntryResolver<T> : EntryStore<T>, IEntryProcessor
	where T : StorageEntry
{
	private readonly IBatchValidator<T> validator;

	internal EntryResolver(IBatchValidator<T> validator)
	{
		this.validator = validator;
	}

	Type IEntryProcessor.EntryType => typeof(T);

	/// <summary>
	/// Returns the validator's plan unchanged; ConfigureAwait(false) avoids resuming on the
	/// caller's context.
	/// </summary>
	private async Task<EntryChangePlan<T>> ResolveChangeAsync(
		IReadOnlyCollection<T> entriesToSave,
		IReadOnlyCollection<EntryGroup<T>> updates,
		CancellationToken cancellationToken)
	{
		return await this.validator.ValidateBatch(
			entriesToSave,
			updates,
			cancellationToken).ConfigureAwait(false);
	}
}
