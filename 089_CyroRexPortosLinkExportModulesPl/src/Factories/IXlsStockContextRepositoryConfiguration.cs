namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories
{
    using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
    using CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories;

    /// <summary>
    ///     Namings for Excel sheets.
    /// </summary>
    public interface IXlsStockContextRepositoryConfiguration
    {
        /// <summary>
        ///     Name of Excel sheet with article categories.
        /// </summary>
        string XlsArticleCategoriesSheetName { get; }

        /// <summary>
        ///     Name of Excel sheet with companies.
        /// </summary>
        string XlsCompaniesSheetName { get; }

        /// <summary>
        ///     Name of Excel sheet with PLUS.
        /// </summary>
        string XlsPlusSheetName { get; }

        /// <summary>
        ///     Name of Excel sheet with printers.
        /// </summary>
        string XlsPrintersSheetName { get; }

        /// <summary>
        ///     Name of Excel sheet with receipts.
        /// </summary>
        string XlsReceiptsSheetName { get; }

        /// <summary>
        ///     Name of Excel sheet with stocks.
        /// </summary>
        string XlsStocksSheetName { get; }
    }
}
