/*
 * Declares an async, cancellable contract that turns an entry validation result and its entry
 * store into a validation outcome.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using Access;
using Exchange;

namespace App.RegistrationSync
{
	internal interface IBatchResolver<T0> where T0 : StorageEntry
	{
		Task<ValidationOutcome<T0>> ResolveBatch(EntryValidationResult<T0> result, EntryStore<T0> store, CancellationToken cancellationToken);
	}
}
