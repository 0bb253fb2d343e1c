using System.IO;
using CsvHelper;
using CsvHelper.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;
using CyroRex.Portos.Link.Shared;
using CyroRex.Portos.Link.Shared.Helpers;
using System.Globalization;
using System.Text;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Csv;

/// <summary>
/// The PLUs in one CSV file (TSV for the .tsv extension), with the columns of the PLUs sheet. An
/// import also adds the article categories, order endpoints and stocks the rows name.
/// </summary>
internal sealed class CsvStockService : ICsvStockService
{
    /// <summary>
    /// A file lacking some of the columns still loads, and their properties keep the defaults that
    /// BindTo treats as blank cells. The delimiter is a tab for a .tsv extension in any case and a
    /// semicolon for anything else.
    /// </summary>
    private static CsvConfiguration CreateConfiguration(string filePath) => new(CultureInfo.InvariantCulture)
    {
        Delimiter = Path.GetExtension(filePath).Equals(".tsv", StringComparison.OrdinalIgnoreCase) ? "\t" : ";",
        Encoding = Encoding.UTF8,
        HeaderValidated = null,
        MissingFieldFound = null,
    };

    public void BindTo(string fileOrDirectoryPath, IStockDeltaContextBuilder builder)
    {
        if (builder is null) throw new ArgumentNullException(nameof(builder));

        // A missing file binds nothing and is not treated as an error.
        if (!File.Exists(fileOrDirectoryPath))
            return;

        List<PluXlsRow> pluRows;
        using (var reader = new StreamReader(fileOrDirectoryPath, Encoding.UTF8))
        using (var csvReader = new CsvReader(reader, CreateConfiguration(fileOrDirectoryPath)))
        {
            csvReader.Context.RegisterClassMap<ExcelColumnClassMap<PluXlsRow>>();
            // GetRecords reads lazily, so the rows are materialised here while the reader is still
            // open.
            pluRows = csvReader.GetRecords<PluXlsRow>().ToList();
        }

        builder.AddPlus(pluRows);
        // The CSV file has no sheets for these data sets, so the rows are checked against empty
        // lists.
        builder.AddArticleCategories(pluRows.GetMissingArticleCategories(Array.Empty<ArticleCategoryXlsRow>()));
        builder.AddOrderEndpoints(pluRows.GetMissingOrderEndpoints(Array.Empty<OrderEndpointXlsRow>()));
        builder.AddStocks(pluRows.GetMissingStocks(Array.Empty<StockXlsRow>()));
    }

    /// <summary>
    /// The token only keeps the export from starting; once it is running, the token is not
    /// observed.
    /// </summary>
    public Task ExportAsync(string fileOrDirectoryPath, IStockContext context, CancellationToken cancellationToken)
        => Task.Run(() => Export(fileOrDirectoryPath, context), cancellationToken);

    private static void Export(string filePath, IStockContext context)
    {
        if (context is null) throw new ArgumentNullException(nameof(context));

        FileHelper.DeleteFileIfExists(filePath);

        var vats = context.Vats;
        // Sorting by stock, then code, keeps the line order the same between exports.
        var rows = context.Plus
            .OrderBy(i => i.StockName)
            .ThenBy(i => i.Code)
            .Select(i => PluXlsRow.FromPlu(i, vats));

        using var writer = new StreamWriter(filePath, false, Encoding.UTF8);
        using var csvWriter = new CsvWriter(writer, CreateConfiguration(filePath));
        csvWriter.Context.RegisterClassMap<ExcelColumnClassMap<PluXlsRow>>();
        csvWriter.WriteRecords(rows);
    }
}
