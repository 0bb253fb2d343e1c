/*
 * Declares an async, cancellable contract that takes a batch of entries together with their entry
 * groups and returns a change plan for them.
 */
#nullable enable
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Exchange;

namespace App.RegistrationSync
{
	internal interface IBatchValidator<T0> where T0 : StorageEntry
	{
		Task<EntryChangePlan<T0>> ValidateBatch(IReadOnlyCollection<T0> entries, IReadOnlyCollection<EntryGroup<T0>> entryGroups, CancellationToken cancellationToken);
	}
}
