/*
 * Maps a resolver kind to the entry store that will resolve validation issues for shift report
 * entries, handing the store the database context it must work in.
 */
using System;
using Access;
using App.Printing.Storage;
using Commands;
using ConflictResolution;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync
{
    internal sealed class ValidationStrategyProvider : EntryProviderBase<ShiftReportEntry>
    {
        public override EntryStore<ShiftReportEntry> CreateStore(ResolverKind strategyType, DatabaseContext databaseContext)
        {
            EntryStore<ShiftReportEntry> strategy;

            switch (strategyType)
            {
                case ResolverKind.RejectInvalidEntries:
                    strategy = new ThrowingResolverForQ(databaseContext);
                    break;
                case ResolverKind.RejectInvalidStream:
                    strategy = new IdentityResolverFactory(databaseContext);
                    break;
                default:
                    // Any other value, including one not defined in the enum, fails fast instead
                    // of returning a null store.
                    throw new ArgumentOutOfRangeException(nameof(strategyType));
            }

            return strategy;
        }
    }
}
