/*
 * Treats the SQLite database as existing whenever the context's connection is already open,
 * without running the base existence check; otherwise the base check decides.
 */
using System.Data;
using Microsoft.EntityFrameworkCore.Sqlite.Storage.Internal;
using Microsoft.EntityFrameworkCore.Storage;

namespace ConflictResolution
{
	internal sealed class OpenConnectionDatabaseCreator : SqliteDatabaseCreator
	{
		public OpenConnectionDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies, ISqliteRelationalConnection connection, IRawSqlCommandBuilder rawSqlCommandBuilder)
			: base(dependencies, connection, rawSqlCommandBuilder)
		{
		}

		public override bool Exists()
		{
			if (base.Dependencies.Connection.DbConnection.State == ConnectionState.Open)
			{
				return true;
			}
			return base.Exists();
		}
	}
}
