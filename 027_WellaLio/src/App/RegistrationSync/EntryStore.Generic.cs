using System.Threading;
using System.Threading.Tasks;
using Exchange;

namespace App.RegistrationSync;

/// <summary>
/// Resolves the issues found when a batch of entries was validated for insertion: decides what is
/// inserted, what replaces a stored entry and what is left out.
/// </summary>
internal interface EntryStore<TEntry> where TEntry : StorageEntry
{
    Task<ValidationOutcome<TEntry>> ResolveAsync(EntryValidationResult<TEntry> validationResult, CancellationToken cancellationToken);
}
