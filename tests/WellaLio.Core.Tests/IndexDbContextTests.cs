/*
 * Checks that saving the index table's context with a token that is already cancelled throws and
 * writes no row. The context is created by type name over an in-memory SQLite database, with the
 * schema created before the entity is added.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace WellaLio.Core.Tests;

public class IndexDbContextTests
{
    [Fact]
    public async Task CancelledSaveChangesAsyncSavesNothing()
    {
        // The index table's context (over the intercepting base) on an in-memory database.
        using var connection = new SqliteConnection("Data Source=:memory:");
        // An in-memory SQLite database lives only while its connection is open, so this connection
        // is opened first and is also used for the final count.
        connection.Open();
        var contextType = Internals.Type("WellaLio.Storage.Indexing.Domain.DatabaseContext");
        // The context type is known only by name, so the generic options builder is closed over it
        // at run time.
        var options = (DbContextOptionsBuilder)Activator.CreateInstance(typeof(DbContextOptionsBuilder<>).MakeGenericType(contextType))!;
        using var context = (DbContext)Internals.New(contextType, options.UseSqlite(connection).Options);
        context.Database.EnsureCreated();
        var entry = Internals.New("WellaLio.Storage.Indexing.Domain.Entities.Unknown");
        Internals.Set(entry, "Address", 3u);
        Internals.Set(entry, "BlocksCount", 1u);
        context.Add(entry);

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => context.SaveChangesAsync(new CancellationToken(canceled: true)));

        using var count = connection.CreateCommand();
        count.CommandText = "SELECT COUNT(*) FROM Unknowns";
        Assert.Equal(0L, count.ExecuteScalar());
    }
}
