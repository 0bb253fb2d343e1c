using System.Data.Linq.Mapping;
using System.Reflection;
using CyroRex.KrosOmegaClient.Repositories;
using Microsoft.Data.Sqlite;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// The KROS Omega stock read through LINQ to SQL from a local SQLite copy of the accounting tables.
/// </summary>
public sealed class KrosOmegaStocksRepositoryTests : IDisposable
{
    /// <summary>
    /// Each test gets its own database file, because xUnit builds one class instance per test.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), $"kros-{Guid.NewGuid():N}.db");

    public KrosOmegaStocksRepositoryTests()
    {
        using var connection = new SqliteConnection($"Data Source={file}");
        connection.Open();
        // Every mapped table, with the columns its entity maps.
        foreach (var type in typeof(StocksRepository).Assembly.GetTypes())
        {
            var table = type.GetCustomAttribute<TableAttribute>();
            if (table == null) continue;
            // Non-public properties are included so that private mapped members also get columns.
            var columns = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(p => p.GetCustomAttribute<ColumnAttribute>()?.Name ?? (p.IsDefined(typeof(ColumnAttribute)) ? p.Name : null))
                .Where(n => n != null);
            // Keeps only the text after the last dot of the table name, so a schema-qualified name
            // becomes a plain SQLite table. The columns are left untyped.
            Execute(connection, $"CREATE TABLE [{table.Name.Split('.').Last()}] ({string.Join(", ", columns.Select(c => $"[{c}]"))})");
        }

        // Two stocks with one card each, so reading one stock must not pick up the other's card.
        Execute(connection, "INSERT INTO T200_Sklad (C000_ID, C100_Nazov, C021_Kod) VALUES (1, 'Hlavný sklad', 'HS'), (2, 'Bar', 'B')");
        Execute(connection, "INSERT INTO T201_SkladovaKarta (C000_ID, C010_IDSklad, C100_Nazov, C030_CisloKarty, C107_Jednotka) VALUES (10, 1, 'Káva', '001', 'ks'), (11, 2, 'Čaj', '002', 'ks')");
    }

    [Fact]
    public void GetStockByName_ReadsTheStockWithItsCards()
    {
        var stock = new StocksRepository($"Data Source={file}").GetStockByName("Hlavný sklad", null);

        Assert.Equal("HS", stock.Code);
        var item = Assert.Single(stock.Items);
        Assert.Equal(("Káva", "001"), (item.Name, item.Code));
        Assert.Empty(item.RetailPrices);
    }

    [Fact]
    public void GetStockByCode_UnknownCode_ReturnsNull()
    {
        Assert.Null(new StocksRepository($"Data Source={file}").GetStockByCode("XX", null));
    }

    [Fact]
    public void GetByStockCode_ItemWithoutUnitPrice_ReadsAZeroPrice()
    {
        using (var connection = new SqliteConnection($"Data Source={file}"))
        {
            connection.Open();
            // The movement row leaves the unit price empty, and the repository must read that as
            // 0.
            Execute(connection, "INSERT INTO T210_PVP (C000_ID, C010_IDSklad, C100_TypPohybu, C103_PodTypPohybu) VALUES (100, 1, 1, 1)");
            Execute(connection, "INSERT INTO T211_Pohyby (C000_ID, C010_IDPVP, C011_IDSkladKarta, C100_Mnozstvo) VALUES (1000, 100, 10, 2)");
        }

        var transfer = Assert.Single(new StockTransfersRepository($"Data Source={file}").GetByStockCode("HS"));

        Assert.Equal(0m, Assert.Single(transfer.Items).UnitPrice);
    }

    private static void Execute(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    public void Dispose()
    {
        // Pooled connections keep the file open, so the pool is cleared first to let File.Delete
        // succeed.
        SqliteConnection.ClearAllPools();
        File.Delete(file);
    }
}
