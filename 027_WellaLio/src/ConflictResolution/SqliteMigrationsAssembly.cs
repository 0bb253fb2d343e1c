/*
 * Migrations assembly for SQLite contexts whose overrides of Migrations and CreateMigration only
 * call MigrationsAssembly. Migrations are therefore found and created exactly as the base class
 * does it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Internal;

namespace ConflictResolution
{
	internal sealed class SqliteMigrationsAssembly : MigrationsAssembly
	{
		public SqliteMigrationsAssembly([NotNull] ICurrentDbContext currentContext, [NotNull] IDbContextOptions options, [NotNull] IMigrationsIdGenerator idGenerator, [NotNull] IDiagnosticsLogger<DbLoggerCategory.Migrations> logger)
			: base(currentContext, options, idGenerator, logger)
		{
		}

		/// <summary>
		/// Returns the base map from migration id to migration type unchanged.
		/// </summary>
		public override IReadOnlyDictionary<string, TypeInfo> Migrations => base.Migrations;

		/// <summary>
		/// Passes the migration type and the active provider name straight to the base factory and
		/// returns its instance.
		/// </summary>
		public override Migration CreateMigration(TypeInfo migrationClass, string activeProvider)
		{
			return base.CreateMigration(migrationClass, activeProvider);
		}
	}
}
