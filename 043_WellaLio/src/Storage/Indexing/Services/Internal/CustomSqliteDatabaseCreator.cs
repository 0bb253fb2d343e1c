/*
 * Reports the SQLite database as existing whenever the context's connection is already open, and
 * otherwise uses the normal EF Core check.
 */
using Microsoft.EntityFrameworkCore.Sqlite.Storage.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data;

namespace WellaLio.Storage.Indexing.Services.Internal
{
    internal sealed class CustomSqliteDatabaseCreator : SqliteDatabaseCreator
    {
        public CustomSqliteDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies, ISqliteRelationalConnection connection, IRawSqlCommandBuilder rawSqlCommandBuilder)
            : base(dependencies, connection, rawSqlCommandBuilder) { }

        public override bool Exists()
        {
            // A caller who opened the connection beforehand therefore gets true without any check
            // of the database itself.
            if (Dependencies.Connection.DbConnection.State == ConnectionState.Open)
            {
                return true;
            }
            return base.Exists();
        }
    }
}
