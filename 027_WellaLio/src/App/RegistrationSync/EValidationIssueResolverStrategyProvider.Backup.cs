/*
 * Picks the entry store that resolves validation issues for DefaultMemoryEntry records:
 * IgnoreLocal and UseLocal each get a store over the given database context, and any other kind
 * throws ArgumentOutOfRangeException.
 */
using Access;
using CashRegister;
using Commands;
using ConflictResolution;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync;

internal sealed class IssueResolverStrategyProvider
	: EntryProviderBase<DefaultMemoryEntry>
{
	public override EntryStore<DefaultMemoryEntry> CreateStore(ResolverKind strategy, DatabaseContext databaseContext)
	{
		return strategy switch
		{
			ResolverKind.IgnoreLocal => new ThrowingResolverForN(databaseContext),
			ResolverKind.UseLocal => new DatabaseHost(databaseContext),
			_ => throw new ArgumentOutOfRangeException(nameof(strategy))
		};
	}
}
