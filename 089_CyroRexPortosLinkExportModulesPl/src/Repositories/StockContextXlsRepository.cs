/*
 * Loads and saves a whole stock context (article categories, companies, PLUs, order endpoints,
 * recipe rows and stocks) as sheets of one XLS workbook. FromFile opens the workbook and builds
 * one row mapper per configured sheet, and the private constructor keeps them. GetAllInternal
 * reads every sheet and turns the rows into domain objects. It then adds any order endpoints,
 * categories and stocks that PLUs name but their sheets lack, and attaches recipe rows to recipe
 * PLUs. ReplaceAllInternal goes the other way: it deletes the file and writes each collection of
 * the context back through the same mappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.DBF.Mappers;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Common.Helpers;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;
namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories
{
    /// <summary>
    /// Each mapper field covers one sheet of the workbook at absoluteFilePath, and the read and
    /// write paths share the same mappers.
    /// </summary>
    internal class StockContextXlsRepository : StockContextRepositoryBase
    {
        protected readonly XlsOleMapper<ArticleCategoryXlsRow> articleCategories;
        private readonly XlsOleMapper<CompanyXlsRow> companies;
        protected readonly XlsOleMapper<OrderEndpointXlsRow> orderEndpoints;
        protected readonly XlsOleMapper<PluXlsRow> plus;
        protected readonly XlsOleMapper<ReceiptXlsRow> receipts;
        protected readonly XlsOleMapper<StockXlsRow> stocks;
        /// <summary>
        /// Used only by ReplaceAllInternal, to delete the workbook before its sheets are written
        /// again.
        /// </summary>
        private readonly string absoluteFilePath;
        private StockContextXlsRepository(string absoluteFilePath, XlsOleMapper<ArticleCategoryXlsRow> articleCategories,
            XlsOleMapper<CompanyXlsRow> companies, XlsOleMapper<PluXlsRow> plus, XlsOleMapper<OrderEndpointXlsRow> orderEndpoints,
            XlsOleMapper<ReceiptXlsRow> receipts, XlsOleMapper<StockXlsRow> stocks)
        {
            // An empty path is rejected here with ArgumentNullException too, not only a null one.
            if (string.IsNullOrEmpty(absoluteFilePath))
            {
                throw new ArgumentNullException(nameof(absoluteFilePath));
            }
            this.absoluteFilePath = absoluteFilePath;
            this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.companies = companies ?? throw new ArgumentNullException(nameof(companies));
            this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
            this.receipts = receipts ?? throw new ArgumentNullException(nameof(receipts));
            this.stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
        }
        /// <summary>
        /// Each sheet is read in its own try block, so a failure is rethrown as an
        /// InvalidOperationException. Its message names the sheet being loaded, and the original
        /// exception becomes the inner exception. Recipe rows stay as raw rows because they are
        /// resolved against the loaded PLU list later rather than converted on their own.
        /// </summary>
        protected override IStockContext GetAllInternal(string currencyLabel)
        {
            List<ArticleCategory> articleCategories;
            try
            {
                articleCategories = this.articleCategories.GetAll().Select(i => i.AsArticleCategory()).ToList();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní tovarových skupín.", e);
            }
            List<Company> companies;
            try
            {
                companies = this.companies.GetAll().Select(i => i.AsCompany()).ToList();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní obchodných partnerov.", e);
            }
            List<Plu> plus;
            try
            {
                // currencyLabel is used only by the PLU conversion.
                plus = this.plus.GetAll().Select(i => i.AsPlu(currencyLabel)).ToList();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní tovarov.", e);
            }
            List<OrderEndpoint> orderEndpoints;
            try
            {
                orderEndpoints = this.orderEndpoints.GetAll().Select(i => i.AsOrderEndpoint()).ToList();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní objednávkových zariadení.", e);
            }
            ReceiptXlsRow[] receipts;
            try
            {
                receipts = this.receipts.GetAll().ToArray();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní receptúr.", e);
            }
            List<Stock> stocks;
            try
            {
                stocks = this.stocks.GetAll().Select(i => i.AsStock()).ToList();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní skladov.", e);
            }
            // These steps need every list loaded first. The three AddMissing calls only append to
            // their own lists and leave the PLUs unchanged, while ApplyReceiptsToPlus only sets
            // PLU receipts, so their relative order does not change the result.
            AddMissingOrderEndpointsFromPlus(orderEndpoints, plus);
            AddMissingArticleCategoriesFromPlus(articleCategories, plus);
            AddMissingStocksFromPlus(stocks, plus);
            ApplyReceiptsToPlus(receipts, plus);
            // Recipe rows have no array of their own and reach the context only through the
            // Receipt property of the PLUs.
            return new StockContext
            {
                ArticleCategories = articleCategories.ToArray(),
                Companies = companies.ToArray(),
                Plus = plus.ToArray(),
                OrderEndpoints = orderEndpoints.ToArray(),
                Stocks = stocks.ToArray()
            };
        }
        /// <summary>
        /// Creates a placeholder endpoint for each distinct non-empty name in any PLU's
        /// OrderEndpointNames that no existing endpoint has, matched by exact, case-sensitive
        /// equality. Placeholders are inactive, of type Generic, with an empty address and default
        /// settings. For example, PLUs naming Kitchen, Kitchen and Bar, with only Bar on the sheet,
        /// add one Kitchen endpoint.
        /// </summary>
        private void AddMissingOrderEndpointsFromPlus(IList<OrderEndpoint> printers, IEnumerable<Plu> plus)
        {
            var printersToAdd = plus.SelectMany(plu => plu.OrderEndpointNames).Distinct().Where(i => !string.IsNullOrEmpty(i)).Where(name =>
                !printers.Any(p => p.Name == name)).Select(missingPrinterName => new OrderEndpoint
                {
                    Address = string.Empty,
                    IsActive = false,
                    Name = missingPrinterName,
                    Settings = new OrderEndpointSettings
                    {
                    },
                    Type = "Generic"
                });
            printers.AddRange(printersToAdd);
        }
        /// <summary>
        /// Each distinct non-empty ArticleCategoryLabel with no category of equal Label becomes a
        /// new category whose Description repeats the label. The query is materialized with ToArray
        /// before anything is added.
        /// </summary>
        private void AddMissingArticleCategoriesFromPlus(IList<ArticleCategory> articleCategories, IEnumerable<Plu> plus)
        {
            var articleCategoriesToAdd = plus.Select(plu => plu.ArticleCategoryLabel)
                .Where(label => !string.IsNullOrEmpty(label)).Distinct()
                .Where(label => !articleCategories.Any(ac => ac.Label == label))
                .Select(label => new ArticleCategory
                {
                    Label = label,
                    Description = label
                }).ToArray();
            articleCategories.AddRange(articleCategoriesToAdd);
        }
        /// <summary>
        /// Adds a Stock for each distinct non-empty PLU StockName missing from the list, using the
        /// name as both Name and Description.
        /// </summary>
        private void AddMissingStocksFromPlus(List<Stock> stocks, List<Plu> plus)
        {
            var stocksToAdd = plus.Select(plu => plu.StockName)
                .Where(stockName => !string.IsNullOrEmpty(stockName)).Distinct()
                .Where(stockName => !stocks.Any(s => s.Name == stockName))
                .Select(name => new Stock
                {
                    Description = name,
                    Name = name,
                });
            stocks.AddRange(stocksToAdd);
        }
        /// <summary>
        /// Turns each recipe row into a PluReceiptItem and appends it to the matching recipe PLUs.
        /// A row is skipped when its Quantity is null or not positive (a null value compares
        /// false), when either PLU code is not an integer string, or when the ingredient PLU cannot
        /// be found.
        /// </summary>
        private void ApplyReceiptsToPlus(IEnumerable<ReceiptXlsRow> receipts, IEnumerable<Plu> plus)
        {
            if (receipts == null)
            {
                throw new ArgumentNullException(nameof(receipts));
            }
            if (plus == null)
            {
                throw new ArgumentNullException(nameof(plus));
            }
            foreach (var receiptXlsRow in receipts.Where(i => i.Quantity > 0))
            {
                if (!int.TryParse(receiptXlsRow.PluCode, out var pluCode))
                {
                    continue;
                }
                if (!int.TryParse(receiptXlsRow.ReceiptItemPluCode, out var receiptItemPluCode))
                {
                    continue;
                }
                // A receipt row attaches only to products of type Recipe in the named warehouse.
                // If no product matches, the row has no effect.
                var itemsToAddTo = plus.Where(i => i.StockName == receiptXlsRow.PluStockName && i.Code == pluCode &&
                                                   i.Type == PluType.Recipe);
                // The ingredient is looked up by its own code and stock name, which may differ
                // from the recipe PLU's stock. Its unit becomes the unit of the item quantity.
                var receiptItemPlu = plus.FirstOrDefault(new PluId(receiptItemPluCode, receiptXlsRow.ReceiptItemPluStockName));
                if (receiptItemPlu == null)
                {
                    continue;
                }
                var unit = receiptItemPlu.Unit;
                var quantity = receiptXlsRow.Quantity.Value;
                var itemQuantity = new CyroRex.Math.Quantity(quantity, unit);
                // One item instance is shared by every matching recipe PLU. Example: a row with
                // PluCode "12" in stock A, ingredient "40" in stock B and Quantity 0.2 gives an
                // item for PLU 40/B of 0.2 in PLU 40's unit. That item is added to each Recipe PLU
                // with code 12 in stock A.
                var itemToAdd = new PluReceiptItem(new PluId(receiptItemPluCode, receiptXlsRow.ReceiptItemPluStockName), itemQuantity);
                foreach (var itemToAddTo in itemsToAddTo)
                {
                    // A PLU without a receipt gets an empty one on its first matching row, and
                    // later rows append to it.
                    if (itemToAddTo.Receipt == null)
                    {
                        itemToAddTo.Receipt = new PluReceipt
                        {
                        };
                    }
                    itemToAddTo.Receipt.Add(itemToAdd);
                }
            }
        }
        /// <summary>
        /// The existing file is removed before any sheet is written, and then each collection of
        /// the context goes to its sheet through the matching mapper.
        /// </summary>
        protected override void ReplaceAllInternal(IStockContext context)
        {
            FileHelper.DeleteFileIfExists(absoluteFilePath);
            var articleCategoriesToAdd = context.ArticleCategories.Select(ArticleCategoryXlsRow.FromArticleCategory).ToArray();
            articleCategories.AddRange(articleCategoriesToAdd);
            // Companies are written sorted by Name.
            var companiesToAdd = context.Companies.Select(CompanyXlsRow.FromCompany).OrderBy(i => i.Name).ToArray();
            companies.AddRange(companiesToAdd);
            // PLUs are written grouped by StockName and then ordered by Code.
            var plusToAdd = context.Plus.Select(PluXlsRow.FromPlu).OrderBy(i => i.StockName).ThenBy(i => i.Code)
                .ToArray();
            plus.AddRange(plusToAdd);
            // Only PLUs with a non-empty Receipt produce recipe rows, and FromPlu flattens each
            // into several rows. PluCode is a string here, so the ordering is textual: "10" sorts
            // before "9".
            var receiptsToAdd = context.Plus.Where(i => i.Receipt != null && i.Receipt.Count > 0)
                .SelectMany(ReceiptXlsRow.FromPlu).OrderBy(i => i.PluStockName).ThenBy(i => i.PluCode).ToArray();
            receipts.AddRange(receiptsToAdd);
            // Order endpoints, categories and stocks keep the order they have in the context.
            var orderEndpointsToAdd = context.OrderEndpoints.Select(OrderEndpointXlsRow.FromOrderEndpoint).ToArray();
            orderEndpoints.AddRange(orderEndpointsToAdd);
            var stocksToAdd = context.Stocks.Select(StockXlsRow.FromStock).ToArray();
            stocks.AddRange(stocksToAdd);
        }
        /// <summary>
        /// Builds one XlsDatabase for the file and one mapper per sheet, with sheet names taken
        /// from config; order endpoints use the printers sheet name. Here an empty path raises
        /// ArgumentException rather than ArgumentNullException.
        /// </summary>
        internal static IStockContextRepository FromFile(string absoluteFilePath, IXlsStockContextRepositoryConfiguration config)
        {
            if (string.IsNullOrEmpty(absoluteFilePath))
            {
                throw new ArgumentException(
                    "Invalid file path.", nameof(absoluteFilePath));
            }
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }
            var xlsDatabase = new XlsDatabase(absoluteFilePath);
            var articleCategoriesMapper = xlsDatabase.CreateMapperForSheet<ArticleCategoryXlsRow>(
                config.XlsArticleCategoriesSheetName);
            var companiesMapper = xlsDatabase.CreateMapperForSheet<CompanyXlsRow>(
                config.XlsCompaniesSheetName);
            var plusMapper = xlsDatabase.CreateMapperForSheet<PluXlsRow>(config.XlsPlusSheetName);
            var orderEndpointsMapper = xlsDatabase.CreateMapperForSheet<OrderEndpointXlsRow>(config.XlsPrintersSheetName);
            var receiptsMapper = xlsDatabase.CreateMapperForSheet<ReceiptXlsRow>(config.XlsReceiptsSheetName);
            var stocksMapper = xlsDatabase.CreateMapperForSheet<StockXlsRow>(config.XlsStocksSheetName);
            return new StockContextXlsRepository(absoluteFilePath, articleCategoriesMapper,
                companiesMapper, plusMapper, orderEndpointsMapper, receiptsMapper, stocksMapper);
        }
    }
}
