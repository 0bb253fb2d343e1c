using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;

namespace WellaLio.Core.Tests;

public sealed class RegistrationBatchValidationTests : IDisposable
{
    private readonly string directory = Directory.CreateTempSubdirectory("wellalio-batch-").FullName;

    [Fact]
    public async Task TwoProcessedResponsesToOneRequestAreReportedAsDuplicates()
    {
        var connectionString = new SqliteConnectionStringBuilder { DataSource = Path.Combine(directory, "index.db") }.ConnectionString;
        ((IDisposable)Internals.Call(Internals.New("WellaLio.Storage.Indexing.Services.IndexTableStorageServiceBuilder", connectionString, NullLoggerFactory.Instance), "Build")!).Dispose();
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        var context = Internals.Call(Internals.New("WellaLio.Storage.Indexing.Services.DefaultDatabaseContextFactory", connection, NullLoggerFactory.Instance), "Create")!;
        using var _ = (IDisposable)context;
        var validator = Internals.New("WellaLio.Storage.Indexing.Services.InsertBatchRegistrationEntryValidator", context);

        // The same processed response read twice from the storage, its request stored earlier (not in the batch).
        var entries = Array.CreateInstance(Internals.Type("WellaLio.Storage.Indexing.Domain.RegistrationEntry"), 2);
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

        var result = (await Internals.CallAsync(validator, "ValidateAsync", entries, options, CancellationToken.None))!;

        var duplicates = (IEnumerable<object>)result.GetType().GetProperties().First(p => p.Name == "Duplicates").GetValue(result)!;
        Assert.Contains(duplicates, d => d.GetType().GetProperty("Index")!.GetValue(d)!.ToString() == "ResponseRequestUuid");
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(directory, recursive: true);
    }
}
