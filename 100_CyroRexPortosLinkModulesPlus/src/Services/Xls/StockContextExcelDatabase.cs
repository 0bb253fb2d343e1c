using System.IO;
using Ganss.Excel;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls;

/// <summary>
/// The stock context workbook: one sheet per data set, named by the module's XLS settings. A sheet
/// missing from the file reads as empty; the file format (XLS or XLSX) follows the extension.
/// </summary>
internal sealed class StockContextExcelDatabase
{
    private readonly string filePath;
    private readonly IPlusModuleXlsSettings settings;
    private readonly ExcelMapper excelMapper;

    public StockContextExcelDatabase(string filePath, IPlusModuleXlsSettings settings)
    {
        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentException($"'{nameof(filePath)}' cannot be null or whitespace.", nameof(filePath));

        this.filePath = filePath;
        this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        // A file that doesn't exist yet gets a mapper without a workbook. GetAll then returns
        // empty lists without touching it, and Save creates the file.
        this.excelMapper = File.Exists(filePath) ? new ExcelMapper(filePath) : new ExcelMapper();
    }

    /// <summary>
    /// Only .xlsx, in any case, saves as XLSX; every other extension saves as XLS.
    /// </summary>
    private bool IsXlsx => Path.GetExtension(filePath).Equals(".xlsx", StringComparison.OrdinalIgnoreCase);

    public IReadOnlyList<ArticleCategoryXlsRow> GetAllArticleCategories() => GetAll<ArticleCategoryXlsRow>(settings.ArticleCategoriesSheetName, "tovarových skupín");

    public IReadOnlyList<CompanyXlsRow> GetAllCompanies() => GetAll<CompanyXlsRow>(settings.CompaniesSheetName, "obchodných partnerov");

    public IReadOnlyList<PluXlsRow> GetAllPlus() => GetAll<PluXlsRow>(settings.PlusSheetName, "tovarov");

    public IReadOnlyList<ReceiptXlsRow> GetAllReceiptMappings() => GetAll<ReceiptXlsRow>(settings.ReceiptsSheetName, "receptúr");

    public IReadOnlyList<OrderEndpointXlsRow> GetAllOrderEndpoints() => GetAll<OrderEndpointXlsRow>(settings.OrderEndpointsSheetName, "objednávkových zariadení");

    public IReadOnlyList<StockXlsRow> GetAllStocks() => GetAll<StockXlsRow>(settings.StocksSheetName, "skladov");

    public IReadOnlyList<VatXlsRow> GetAllVats() => GetAll<VatXlsRow>(settings.VatsSheetName, "sadzieb DPH");

    public void AddArticleCategories(IEnumerable<ArticleCategoryXlsRow> rows) => Save(rows, settings.ArticleCategoriesSheetName);

    public void AddCompanies(IEnumerable<CompanyXlsRow> rows) => Save(rows, settings.CompaniesSheetName);

    public void AddPlus(IEnumerable<PluXlsRow> rows) => Save(rows, settings.PlusSheetName);

    public void AddReceiptMappings(IEnumerable<ReceiptXlsRow> rows) => Save(rows, settings.ReceiptsSheetName);

    public void AddOrderEndpoints(IEnumerable<OrderEndpointXlsRow> rows) => Save(rows, settings.OrderEndpointsSheetName);

    public void AddStocks(IEnumerable<StockXlsRow> rows) => Save(rows, settings.StocksSheetName);

    public void AddVats(IEnumerable<VatXlsRow> rows) => Save(rows, settings.VatsSheetName);

    /// <summary>
    /// Any failure while reading, including a row that doesn't map, is rethrown as
    /// InvalidOperationException with the original as inner exception. The description only goes
    /// into its message.
    /// </summary>
    private IReadOnlyList<T> GetAll<T>(string sheetName, string description) where T : new()
    {
        try
        {
            return File.Exists(filePath) && HasSheet(sheetName)
                ? excelMapper.Fetch<T>(sheetName).ToList()
                : Array.Empty<T>();
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Nastala chyba pri načítavaní {description}.", e);
        }
    }

    /// <summary>
    /// Fetch is asked for no rows, only whether the sheet can be found. A missing sheet surfaces as
    /// ArgumentException and reads as absent; any other exception reaches GetAll, which wraps it.
    /// </summary>
    private bool HasSheet(string sheetName)
    {
        try
        {
            _ = excelMapper.Fetch<object>(sheetName).Take(0).ToList();
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>
    /// Each Add call writes the file at once.
    /// </summary>
    private void Save<T>(IEnumerable<T> rows, string sheetName) => excelMapper.Save(filePath, rows, sheetName, IsXlsx);
}
