/*
 * Builds an entry resolver for DefaultMemoryEntry items whose source wraps the given
 * DatabaseContext.
 */
using Access;
using CashRegister;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync
{
    internal sealed class DatabaseHost : EntryResolver<DefaultMemoryEntry>
    {
        public DatabaseHost(DatabaseContext context)
            : base(new EntrySource(context))
        { }
    }
}
