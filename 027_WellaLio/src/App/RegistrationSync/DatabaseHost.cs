using Access;
using CashRegister;
using WellaLio.Storage.Indexing;

namespace App.RegistrationSync
{
    /// <summary>
    /// Entries are resolved through an EntrySource built over the given context.
    /// </summary>
    internal sealed class DatabaseHost : EntryResolver<DefaultMemoryEntry>
    {
        public DatabaseHost(DatabaseContext context)
            : base(new EntrySource(context))
        { }
    }
}
