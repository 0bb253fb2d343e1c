/*
 * Turns SQLite constraint failures raised during SaveChanges into typed exceptions by replacing
 * the exception held in SaveChangesErrorData, while returning the interception result unchanged.
 * Only the inner exception of the source exception is inspected. Foreign-key failures become a
 * ForeignKeyConstraintException over all failing entries. Unique failures become a
 * UniqueConstraintException over the single entry whose entity type declares the violated index.
 * Any other error code, or a unique failure that matches no entry's index, leaves the exception as
 * it was.
 */
using Access;
using ConflictResolution;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Update;
using WellaLio;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DuplicateResolution;

internal sealed class ConstraintViolationInterceptor : NoOpInterceptor
{
    /// <summary>
    /// Extended SQLite result codes for foreign-key and unique constraint failures, matched against
    /// SqliteExtendedErrorCode.
    /// </summary>
    private const int SqliteConstraintForeignKey = 787;
    private const int SqliteConstraintUnique = 2067;

    public static ConstraintViolationInterceptor Instance { get; } = new();

    public override InterceptionResult<Exception> SavingChanges(SaveChangesErrorData s, InterceptionResult<Exception> result)
    {
        if (s.SourceException.InnerException is SqliteException sqliteException)
        {
            switch (sqliteException.SqliteExtendedErrorCode)
            {
                case SqliteConstraintForeignKey:
                    {
                        var exception = new ForeignKeyConstraintException(s.Entries, s.Exception);
                        s.Exception = exception;
                        break;
                    }
                case SqliteConstraintUnique:
                    {
                        var sqliteIndexSchema = sqliteException.ToSqliteIndexSchema();
                        var indexColumns = sqliteIndexSchema.ColumnNames.ToList();

                        // The first entry whose entity type has an index on the reported table and
                        // columns wins, and the inner break stops the search there.
                        foreach (var entry in s.Entries)
                        {
                            var index = entry.EntityType.FindIndex(sqliteIndexSchema.TableName, indexColumns);
                            if (index != null)
                            {
                                var indexName = index.GetDatabaseName();
                                var entries = new List<IUpdateEntry> { entry }.AsReadOnly();
                                var exception = new UniqueConstraintException(sqliteIndexSchema.TableName, indexName, entries, s.Exception);
                                s.Exception = exception;
                                break;
                            }
                        }
                        break;
                    }
            }
        }

        return result;
    }

    public override Task<InterceptionResult<Exception>> ReportErrorAsync(SaveChangesErrorData s, InterceptionResult<Exception> result, CancellationToken cancellationToken = default)
    {
        // The async path reuses the synchronous translation, so both save paths report the same
        // exceptions.
        result = SavingChanges(s, result);
        return Task.FromResult(result);
    }
}
