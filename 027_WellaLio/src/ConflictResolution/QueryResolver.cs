/*
 * Resolves a batch by passing the validation result and token to the given store's ResolveAsync
 * and returning its outcome; a null store throws ArgumentNullException before any work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Access;
using App.RegistrationSync;
using Exchange;
using Messages;

namespace ConflictResolution
{
	internal class QueryResolver<T> : IBatchResolver<T> where T : StorageEntry
	{
		public async Task<ValidationOutcome<T>> ResolveBatch(EntryValidationResult<T> query, EntryStore<T> resolver, CancellationToken cancellationToken)
		{
			if (resolver == null)
			{
				throw new ArgumentNullException(Strings.Up());
			}
			return await resolver.ResolveAsync(query, cancellationToken).ConfigureAwait(false);
		}
	}
}
