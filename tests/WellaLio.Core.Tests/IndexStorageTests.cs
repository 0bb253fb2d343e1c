/*
 * Exercises the receipt index store over an SQLite file in a temporary directory, which each test
 * class instance creates and deletes again. The store is built by type name through its builder
 * from the file's connection string, and the tests open and dispose it around each step, so a
 * later open only sees what an earlier one persisted. They cover finding stored receipts, refusing
 * a schema history the store doesn't know, duplicate checks inside a batch and conflicting
 * backups. Results are checked through the store's own queries or by counting rows directly over
 * SQLite.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public sealed class IndexStorageTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own directory and index
    /// file.
    /// </summary>
    private readonly string directory = Directory.CreateTempSubdirectory("wellalio-index-").FullName;
    private readonly string connectionString;

    public IndexStorageTests()
    {
        // The storage devices key the file by their storage id; that key is hex-formatted through a hidden
        // string, so the index table is opened here on the plain file.
        connectionString = new SqliteConnectionStringBuilder { DataSource = Path.Combine(directory, "index.db") }.ConnectionString;
    }

    /// <summary>
    /// Each call builds a new store over the same file; nothing carries over between calls except
    /// what was written to the file.
    /// </summary>
    private IDisposable Open()
        => (IDisposable)Internals.Call(Internals.New("WellaLio.Storage.Indexing.Services.IndexTableStorageServiceBuilder", connectionString, NullLoggerFactory.Instance), "Build")!;

    [Fact]
    public async Task StoredReceiptIsFoundAgainAfterReopening()
    {
        // A deposit receipt numbered 5 with a minimal request XML body; the expected id pairs the
        // same cash register code with the year, the month and number 5.
        var record = new ReceiptRegistrationRequestRecord(Receipts.Request(Receipts.Deposit(number: 5)), "<RegisterReceiptRequest/>");
        var code = new ORPCode(Receipts.CashRegisterCode);
        var receiptId = new ReceiptId(code, (Year)2024, (Month)3, (ReceiptNumber)5u);

        using (var store = Open())
        {
            // EntryHelper.Create derives the index entry from the record; the entry is then placed
            // at block 3 and given a length of two blocks.
            var entry = Internals.CallStatic("WellaLio.Storage.Indexing.Helpers.EntryHelper", "Create", record)!;
            Internals.Set(entry, "Address", 3u);
            Internals.Set(entry, "BlocksCount", 2u);
            // Default insert options, taken from their builder.
            var options = Internals.Call(Internals.New("WellaLio.Storage.Indexing.Domain.InsertOptionsBuilder"), "Build");
            await Internals.CallAsync(store, "InsertAsync", entry, options, CancellationToken.None);
        }

        // A second store over the same file must find the receipt, which shows the insert reached
        // the file.
        using (var store = Open())
        {
            // The only receipt stored under this code is the one just inserted, so it must be the
            // last one.
            Assert.Equal(receiptId, await Internals.CallAsync(store, "FindLastReceiptIdAsync", code, CancellationToken.None));
            var found = await Internals.CallAsync(store, "FindReceiptRegistrationAsync", receiptId, CancellationToken.None);
            Assert.NotNull(found);
            // The found entry keeps the request's UUID as a string and the address given at
            // insert.
            Assert.Equal(record.Request.Header.UUID.ToString(), found.GetType().GetProperty("UUID")!.GetValue(found));
            Assert.Equal(3u, found.GetType().GetProperty("Address")!.GetValue(found));
            // A register code with no stored receipts gives null instead of throwing.
            Assert.Null(await Internals.CallAsync(store, "FindLastReceiptIdAsync", new ORPCode("88812345678900002"), CancellationToken.None));
        }
    }

    [Fact]
    public void IndexWrittenByANewerVersionIsRefused()
    {
        // Opening once creates the database and its migration history table.
        Open().Dispose();
        using (var connection = new SqliteConnection(connectionString))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // Adds a history row for a migration the store doesn't know; opening the file again
            // must then throw a StorageException.
            command.CommandText = "INSERT INTO \"__EFMigrationsHistory\" (MigrationId, ProductVersion) VALUES ($id, $version)";
            command.Parameters.AddWithValue("$id", "29991231000000_FromANewerVersion");
            command.Parameters.AddWithValue("$version", "99.0.0");
            command.ExecuteNonQuery();
        }

        Assert.Throws<CyroRex.Data.Storage.Exceptions.StorageException>(() => Open());
    }

    [Fact]
    public async Task TwoProcessedResponsesToOneRequestAreReportedAsDuplicates()
    {
        // Creates the schema, then takes a context straight from the context factory over a
        // connection of its own, so the batch validator can run without a store.
        Open().Dispose();
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        var context = Internals.Call(Internals.New("WellaLio.Storage.Indexing.Services.DefaultDatabaseContextFactory", connection, NullLoggerFactory.Instance), "Create")!;
        using var _ = (IDisposable)context;
        var validator = Internals.New("WellaLio.Storage.Indexing.Services.InsertBatchRegistrationEntryValidator", context);

        // The same processed response read twice from the storage, its request stored earlier (not in the batch).
        var entries = Array.CreateInstance(Internals.Type("WellaLio.Storage.Indexing.Domain.RegistrationEntry"), 2);
        // Both responses are processed and point to one request UUID, and only their addresses (10
        // and 11) differ, so the pair collides on the response-request-UUID index.
        var requestUuid = Guid.NewGuid().ToString();
        for (var i = 0; i < entries.Length; i++)
        {
            var response = Internals.New("WellaLio.Storage.Indexing.Domain.ReceiptRegistrationResponseEntry");
            Internals.Set(response, "RequestUUID", requestUuid);
            Internals.Set(response, "IsProcessed", true);
            Internals.Set(response, "Address", 10u + (uint)i);
            Internals.Set(response, "BlocksCount", 1u);
            entries.SetValue(response, i);
        }
        var options = Internals.New("WellaLio.Storage.Indexing.Domain.InsertBatchValidatorOptions");

        // Each reported duplicate carries an Index; because that type is reached only by name, its
        // value is matched through ToString.
        var result = (await Internals.CallAsync(validator, "ValidateAsync", entries, options, CancellationToken.None))!;

        var duplicates = (IEnumerable<object>)result.GetType().GetProperties().First(p => p.Name == "Duplicates").GetValue(result)!;
        Assert.Contains(duplicates, d => d.GetType().GetProperty("Index")!.GetValue(d)!.ToString() == "ResponseRequestUuid");
    }

    [Fact]
    public async Task TwoNewReceiptsAreStoredInOneBatch()
    {
        // Two new receipts, each request with its response, into an empty index, under the default (throwing) options.
        var entries = Array.CreateInstance(Internals.Type("WellaLio.Storage.Indexing.Domain.Entry"), 4);
        // For i = 0 and 1: requests numbered 5 and 6 at addresses 3 and 6, two blocks each, with
        // their responses at 5 and 8, one block each, each response linked by its request's UUID.
        for (var i = 0; i < 2; i++)
        {
            var request = Internals.CallStatic("WellaLio.Storage.Indexing.Helpers.EntryHelper", "Create",
                new ReceiptRegistrationRequestRecord(Receipts.Request(Receipts.Deposit(number: 5 + (uint)i)), "<RegisterReceiptRequest/>"))!;
            Internals.Set(request, "Address", 3u + 3 * (uint)i);
            Internals.Set(request, "BlocksCount", 2u);
            var response = Internals.New("WellaLio.Storage.Indexing.Domain.ReceiptRegistrationResponseEntry");
            Internals.Set(response, "RequestUUID", request.GetType().GetProperty("UUID")!.GetValue(request));
            Internals.Set(response, "IsProcessed", true);
            Internals.Set(response, "Address", 5u + 3 * (uint)i);
            Internals.Set(response, "BlocksCount", 1u);
            // Each response directly follows its request in the array, at indices 2i and 2i+1.
            entries.SetValue(request, 2 * i);
            entries.SetValue(response, 2 * i + 1);
        }

        using (var store = Open())
        {
            // Default batch options; in an empty index there is nothing to conflict with, so the
            // throwing default must not fire.
            var options = Internals.New("WellaLio.Storage.Indexing.Domain.InsertBatchOptions");
            await Internals.CallAsync(store, "InsertAsync", entries, options, CancellationToken.None);
        }

        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        // Both tables are counted in one query: two requests plus two responses make 4.
        command.CommandText = "SELECT (SELECT COUNT(*) FROM Requests) + (SELECT COUNT(*) FROM Responses)";
        Assert.Equal(4L, command.ExecuteScalar());
    }

    [Fact]
    public async Task BackupAtAStoredAddressIsAcceptedWhenEqualAndRefusedWhenDifferent()
    {
        // Each batch in a newly opened store: equal backups under Default, then a different one under Throw.
        async Task InsertBackupAsync(uint blocksCount, string strategy)
        {
            // A single backup at address 7; only its block count and the resolver strategy, parsed
            // by name into the alias enum, change between calls.
            var backup = Internals.New("WellaLio.Storage.Indexing.Domain.BackupEntry");
            Internals.Set(backup, "Address", 7u);
            Internals.Set(backup, "BlocksCount", blocksCount);
            var entries = Array.CreateInstance(Internals.Type("WellaLio.Storage.Indexing.Domain.Entry"), 1);
            entries.SetValue(backup, 0);
            var options = Internals.New("WellaLio.Storage.Indexing.Domain.InsertBatchOptions");
            var backups = options.GetType().GetProperty("Backups")!.GetValue(options)!;
            Internals.Set(backups, "ValidationIssueResolverStrategy", Enum.Parse(Internals.Type("WellaLio.Storage.Indexing.Domain.ValidationIssueResolverStrategyAlias"), strategy));
            // A new store for each batch, so every insert meets what the earlier calls persisted.
            using var store = Open();
            await Internals.CallAsync(store, "InsertAsync", entries, options, CancellationToken.None);
        }

        // An identical repeat is accepted under Default; the third call, at address 7 with 2
        // blocks instead of 1, must throw UniqueConstraintStorageException under Throw.
        await InsertBackupAsync(1u, "Default");
        await InsertBackupAsync(1u, "Default");
        await Assert.ThrowsAsync<WellaLio.Core.Exceptions.UniqueConstraintStorageException>(() => InsertBackupAsync(2u, "Throw"));

        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT COUNT(*) FROM Backups";
        // One row in all: neither the equal repeat nor the refused backup added one.
        Assert.Equal(1L, command.ExecuteScalar());
    }

    public void Dispose()
    {
        // Pooled SQLite connections can keep the file open, so the pools are cleared before the
        // directory is deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(directory, recursive: true);
    }
}
