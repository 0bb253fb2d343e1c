/*
 * Reads and writes the stock data as an Excel workbook through StockContextExcelDatabase,
 * configured from the module's Xls settings. BindTo loads each table into a delta-context builder,
 * attaching receipt mappings to the PLU rows before they are added. It then adds article
 * categories, order endpoints and stocks derived from the PLU rows against the loaded tables.
 * Export removes any existing file and writes every table in a fixed sort order, and ExportAsync
 * runs it on a thread-pool thread.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls.Models;
using CyroRex.Portos.Link.Shared.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls;

internal sealed class XlsStockService : IXlsStockService, ISyncStockService
{
    /// <summary>
    /// The settings are read on each BindTo or Export call, so changed Xls settings take effect on
    /// the next call.
    /// </summary>
    private readonly IReadOnlyAppSettings appSettings;

    public XlsStockService(IReadOnlyAppSettings appSettings)
    {
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
    }

    public void BindTo(string fileOrDirectoryPath, IStockDeltaContextBuilder builder)
    {
        if (builder is null) throw new ArgumentNullException(nameof(builder));

        // A path that is not an existing file, including a directory, leaves the builder
        // unchanged.
        if (!File.Exists(fileOrDirectoryPath))
            return;

        var xlsSettings = this.appSettings.GetModuleSettings().Xls;
        var database = new StockContextExcelDatabase(fileOrDirectoryPath, xlsSettings);

        var articleCategoryRows = database.GetAllArticleCategories();
        builder.AddArticleCategories(articleCategoryRows);

        var companyRows = database.GetAllCompanies();
        builder.AddCompanies(companyRows);

        var pluRows = database.GetAllPlus();
        // Receipts are bound to the PLU rows before AddPlus, so the builder receives PLUs with
        // their receipts attached.
        database.GetAllReceiptMappings().BindTo(pluRows);
        builder.AddPlus(pluRows);

        var orderEnpointRows = database.GetAllOrderEndpoints();
        builder.AddOrderEndpoints(orderEnpointRows);

        var stockRows = database.GetAllStocks();
        builder.AddStocks(stockRows);

        var vatRows = database.GetAllVats();
        builder.AddVats(vatRows);

        // These calls run after the table rows are added and pass entries that the GetMissing
        // helpers derive from the PLU rows compared with the rows already loaded.
        var partialArticleCategories = pluRows.GetMissingArticleCategories(articleCategoryRows);
        builder.AddArticleCategories(partialArticleCategories);

        var partialOrderEndpoints = pluRows.GetMissingOrderEndpoints(orderEnpointRows);
        builder.AddOrderEndpoints(partialOrderEndpoints);

        var partialStocks = pluRows.GetMissingStocks(stockRows);
        builder.AddStocks(partialStocks);
    }

    public Task ExportAsync(string fileOrDirectoryPath, IStockContext context, CancellationToken cancellationToken)
        => Task.Run(() => this.Export(fileOrDirectoryPath, context), cancellationToken);

    private void Export(string fileOrDirectoryPath, IStockContext context)
    {
        if (context is null) throw new ArgumentNullException(nameof(context));

        // Any existing file at the path is removed before the database object is created over it.
        FileHelper.DeleteFileIfExists(fileOrDirectoryPath);

        var xlsSettings = this.appSettings.GetModuleSettings().Xls;
        var database = new StockContextExcelDatabase(fileOrDirectoryPath, xlsSettings);

        // Article categories
        database.AddArticleCategories(context.ArticleCategories
            .OrderBy(i => i.Label)
            .Select(ArticleCategoryXlsRow.FromArticleCategory));

        // Companies
        database.AddCompanies(context.Companies
            .OrderBy(i => i.Name)
            .Select(CompanyXlsRow.FromCompany));

        // Plus
        var vats = context.Vats; // Replace the expensive VAT get-accessor with lookup in a list. Just ten items in the list, hence the lookup should be really fast.
        // PLUs are written sorted by stock name, then code, and each row resolves its VAT from the
        // cached list.
        database.AddPlus(context.Plus
            .OrderBy(i => i.StockName)
            .ThenBy(i => i.Code)
            .Select(i => PluXlsRow.FromPlu(i, vats)));

        // Plus Receipt mappings
        var receiptXlsRows = context.Plus
            .Where(i => i.Receipt is not null && i.Receipt.Count > 0)
            .SelectMany(ReceiptXlsRow.FromPlu)
            .OrderBy(i => i.PluStockName)
            .ThenBy(i => i.PluCode)
            .ToArray();

        database.AddReceiptMappings(receiptXlsRows);

        // Order endpoints
        database.AddOrderEndpoints(context.OrderEndpoints
            .OrderBy(i => i.Name)
            .Select(OrderEndpointXlsRow.FromOrderEndpoint));

        // Stocks
        database.AddStocks(context.Stocks
            .OrderBy(i => i.Name)
            .Select(StockXlsRow.FromStock));

        // Vats
        database.AddVats(context.Vats
            .OrderBy(i => i.Category)
            .Select(VatXlsRow.FromVat));
    }
}
