/*
 * Replaces the SQL generator used for SQLite queries: each Create call builds a new D from the
 * dependencies stored at construction instead of the base generator.
 */
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Sqlite.Query.Internal;

namespace ConflictResolution
{
	internal class CustomQuerySqlGeneratorFactory : SqliteQuerySqlGeneratorFactory
	{
		private readonly QuerySqlGeneratorDependencies dependencies;

		public CustomQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies)
			: base(dependencies)
		{
			this.dependencies = dependencies;
		}

		public override QuerySqlGenerator Create()
		{
			return new D(this.dependencies);
		}
	}
}
