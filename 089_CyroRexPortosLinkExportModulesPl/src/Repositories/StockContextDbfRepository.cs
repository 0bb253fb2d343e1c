/*
 * Maps a stock context to and from a set of Xbase tables kept in one directory, with one mapper
 * per table. The constructor binds every mapper to its file. GetAllInternal reads the tables and
 * converts each row into a domain object. It then derives the pieces a table does not hold: order
 * endpoints, categories and stocks that are named only by goods, barcode lists and recipes.
 * ReplaceAllInternal goes the other way: it converts each part of a context into rows and rewrites
 * the tables one at a time. The name and description formats from the configuration are shared by
 * both directions, so goods are formatted the same way on export and on import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.DBF.Mappers;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories
{
    /// <summary>
    /// Poskytuje prístup ku dátam kontextu skladu uloženým ako tabuľky vo formáte <c>Xbase</c>.
    /// </summary>
    /// <seealso cref="StockContextRepositoryBase" />
    internal class StockContextDbfRepository : StockContextRepositoryBase
    {
        #region Fields 
        /// <summary>
        /// Format for goods names, handed to both the goods conversion on load and the goods row
        /// factory on export. A null value in the configuration is stored as an empty string.
        /// </summary>
        private readonly string pluImportNameFormat;

        private readonly string pluImportDescriptionFormat;

        /// <summary>
        /// Mapper for the article category table. The other mapper fields below each serve one
        /// table file from the same directory in the same way.
        /// </summary>
        protected readonly DbfOleMapper<ArticleCategoryDbfRow> articleCategories;

        protected readonly DbfOleMapper<BarcodeMappingDbfRow> barcodes;

        protected readonly DbfOleMapper<PurchaserDbfRow> purchasers;

        protected readonly DbfOleMapper<PluDbfRow> plus;

        protected readonly DbfOleMapper<ReceiptDbfRow> receipts;

        protected readonly DbfOleMapper<SupplierDbfRow> suppliers;

        protected readonly DbfOleMapper<StockDbfRow> stocks;

        protected readonly DbfOleMapper<VatDbfRow> vats;

        /// <summary>
        /// File names of the tables. They are combined with the directory given to the constructor.
        /// </summary>
        private const string ArticleCategoriesFileName = "TOVSKUP.DBF";

        private const string BarcodesFileName = "BARCODE.DBF";

        private const string PurchasersFileName = "ODBER.DBF";

        private const string PlusFileName = "SKLAD.DBF";

        private const string StocksFileName = "SKLADY.DBF";

        private const string SuppliersFileName = "DODAV.DBF";

        private const string VatsFileName = "DPHCLASS.DBF";

        private const string ReceiptsFileName = "RECEPTY.DBF";

        #endregion

        #region Constructors 

        /// <summary>
        /// Inicializuje novú inštanciu triedy <see cref="StockContextDbfRepository"/>.
        /// </summary>
        /// <param name="absoluteDirectoryPath">Absolutna cesta k adresáru kde sú uložené tabuľky.</param>
        /// <param name="config">Konfigurácia repozitára.</param>
        /// <exception cref="System.ArgumentNullException">Parameter '{nameof(config)}' musi byt zadany.</exception>
        /// <exception cref="System.ArgumentException">Parameter '{nameof(absoluteDirectoryPath)}' musi byt zadany.</exception>
        public StockContextDbfRepository(
            string absoluteDirectoryPath,
            IDbfStockContextRepositoryConfiguration config)
        {
            // Null and empty paths are rejected. A path made only of whitespace passes this check.
            if (string.IsNullOrEmpty(absoluteDirectoryPath))
            {
                throw new ArgumentException("Invalid file path.", nameof(absoluteDirectoryPath));
            }

            if (config is null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // The null-coalescing keeps both formats non-null, so the conversions in both
            // directions always receive a string.
            this.pluImportNameFormat = config.PluImportNameFormat ?? string.Empty;
            this.pluImportDescriptionFormat = config.PluImportDescriptionFormat ?? string.Empty;

            // Each mapper is created only from the directory and the constant file name. The table
            // order here has no effect on load or export order.
            this.articleCategories = DbfOleMapper<ArticleCategoryDbfRow>.FromFile(absoluteDirectoryPath, ArticleCategoriesFileName);
            this.barcodes = DbfOleMapper<BarcodeMappingDbfRow>.FromFile(absoluteDirectoryPath, BarcodesFileName);
            this.purchasers = DbfOleMapper<PurchaserDbfRow>.FromFile(absoluteDirectoryPath, PurchasersFileName);
            this.plus = DbfOleMapper<PluDbfRow>.FromFile(absoluteDirectoryPath, PlusFileName);
            this.suppliers = DbfOleMapper<SupplierDbfRow>.FromFile(absoluteDirectoryPath, SuppliersFileName);
            this.receipts = DbfOleMapper<ReceiptDbfRow>.FromFile(absoluteDirectoryPath, ReceiptsFileName);
            this.stocks = DbfOleMapper<StockDbfRow>.FromFile(absoluteDirectoryPath, StocksFileName);
            this.vats = DbfOleMapper<VatDbfRow>.FromFile(absoluteDirectoryPath, VatsFileName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Načíta všetky dáta kontextu skladu.
        /// </summary>
        /// <param name="currencyLabel">Označenie tuzemskej meny, použité pri prevode tovarov.</param>
        /// <exception cref="InvalidOperationException">Metóda vyvoláva výnimku v prípade chyby pri načítavaní tabuliek.</exception>
        /// <returns>Kontext skladu.</returns>
        protected override IStockContext GetAllInternal(
            string currencyLabel)
        {
            // Copied to locals so that every goods row in the loop below uses the same pair of
            // formats.
            var pluImportNameFormat = this.pluImportNameFormat;
            var pluImportDescriptionFormat = this.pluImportDescriptionFormat;

            List<ArticleCategory> tovarove_skupiny;
            try
            {
                // Each table read is wrapped in its own try block. Any failure is rethrown as
                // InvalidOperationException with a message naming that table, and the original
                // exception is kept as the inner exception.
                tovarove_skupiny = this.articleCategories
                    .GetAll()
                    .Select(i => i.AsArticleCategory())
                    .ToList();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní tovarových skupín.", ex);
            }

            IList<Company> firmy = new List<Company>();
            try
            {
                // Rows with Id 9999 or the label "SPOLU:" are left out. The same rule is applied
                // to purchasers below. Suppliers and purchasers end up in one shared company list,
                // with suppliers first.
                var companies =
                    this.suppliers
                        .GetAll()
                        .Where(i => i.Id != 9999 && i.Label != "SPOLU:")
                        .Select(i => i.AsCompany());
                firmy.AddRange(companies);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní dodávateľov.", ex);
            }

            try
            {
                var companies =
                    this.purchasers
                        .GetAll()
                        .Where(i => i.Id != 9999 && i.Label != "SPOLU:")
                        .Select(i => i.AsCompany());
                firmy.AddRange(companies);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní odberateľov.", ex);
            }

            Vat[] sadzby_dph;
            try
            {
                // A VAT row gets its category from its position in the table. The first row gets 0
                // and the third row gets 2. The position is narrowed to a byte.
                sadzby_dph = this.vats
                    .GetAll()
                    .Select((vat, i) => vat.AsVat((byte)i))
                    .ToArray();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní sadzieb DPH.", ex);
            }

            IList<PluDbfRow> tovary;
            try
            {
                tovary = this.plus.GetAll();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní tovarov.", ex);
            }

            // Sized to the number of goods rows. When no conversion fails, every row produces
            // exactly one Plu.
            var plus = new List<Plu>(tovary.Count);

            // Goods conversion needs the VAT rates, so an empty VAT table is an error only when
            // goods exist. An empty goods table with no VAT rows loads without error.
            if (tovary.Count > 0)
            {
                if (sadzby_dph is null ||
                    sadzby_dph.Length == 0)
                {
                    throw new InvalidOperationException($"Nenašli sa žiadne sadzby DPH. Prosím overte, že súbor '{VatsFileName}' sa nachádza v adresári s dátami.");
                }
            }

            for (int i = 0; i < tovary.Count; i++)
            {
                var tovar = tovary[i];

                // A goods row whose conversion throws stops the load, so no goods row is left out of
                // the context.
                try
                {
                    var plu = tovar.AsPlu(
                        currencyLabel,
                        pluImportNameFormat,
                        pluImportDescriptionFormat,
                        sadzby_dph);
                    plus.Add(plu);
                }
                catch (Exception ex)
                {
                    // The reported row number is 1-based. A failure at index 0 is reported as row
                    // 1.
                    throw new InvalidOperationException($"Nastala chyba pri načítavaní tovaru na riadku {i + 1}.", ex);
                }
            }

            List<Stock> sklady;
            try
            {
                sklady = this.stocks
                    .GetAll()
                    .Select(i => i.AsStock())
                    .ToList();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní skladov.", ex);
            }

            IList<BarcodeMappingDbfRow> ciarove_kody;
            try
            {
                ciarove_kody = this.barcodes.GetAll();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní čiarových kódov.", ex);
            }

            IList<ReceiptDbfRow> receptury;
            try
            {
                receptury = this.receipts.GetAll();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri načítavaní receptúr.", ex);
            }

            // Endpoints are derived from the converted goods, not from a table, so this has to
            // follow the goods loop.
            OrderEndpoint[] endpointy_objednavok = GetOrderEndpointsFromPlus(plus);

            // Vytvoríme chýbajúce záznamy o tovarových skupinách na základe už načítaných tovarov.
            this.AddMissingArticleCategoriesFromPlus(tovarove_skupiny, plus);
            // Vytvoríme chýbajúce záznamy o skladoch na základe už načítaných tovarov.
            this.AddMissingStocksFromPlus(sklady, plus);
            // Spárujeme čiarové kódy.
            this.ApplyBarcodesToPlus(ciarove_kody, plus);
            // Spárujeme receptúry.
            this.ApplyReceiptsToPlus(receptury, plus);

            // The company list keeps its read order, suppliers first and then purchasers. The VAT
            // array is returned as built, in table order.
            return new StockContext()
            {
                ArticleCategories = tovarove_skupiny.ToArray(),
                Companies = firmy.ToArray(),
                Plus = plus.ToArray(),
                OrderEndpoints = endpointy_objednavok,
                Stocks = sklady.ToArray(),
                Vats = sadzby_dph,
            };
        }

        /// <summary>
        /// Doplní v kontexte skladu chýbajúce tovarove skupiny na základe tovarov <see cref="Plu"/>.
        /// </summary>
        /// <param name="articleCategories">Tovarové skupiny <see cref="ArticleCategory"/>.</param>
        /// <param name="plus">Tovary <see cref="Plu"/>.</param>
        private void AddMissingArticleCategoriesFromPlus(
            IList<ArticleCategory> articleCategories,
            IEnumerable<Plu> plus)
        {
            // Collects the distinct non-empty category labels used by goods that are not yet in
            // the list. A new category uses its label as its description too. For example, goods
            // labels "A", "A", "" and "B" with "B" already present add one category, "A". Label
            // matching is exact, so case must match. The results are put in an array before the
            // list is extended, so the lookup runs against the original list.
            ArticleCategory[] novy_tovarove_skupiny = plus
                .Select(plu => plu.ArticleCategoryLabel)
                .Where(label => !string.IsNullOrEmpty(label))
                .Distinct()
                .Where(label => !articleCategories.Any(ac => ac.Label == label))
                .Select(label => new ArticleCategory
                {
                    Label = label,
                    Description = label,
                })
                .ToArray();

            articleCategories.AddRange(novy_tovarove_skupiny);
        }

        /// <summary>
        /// Doplní v kontexte skladu chýbajúce sklady na základe tovarov <see cref="Plu"/>.
        /// </summary>
        /// <param name="stocks">Sklady <see cref="Stock"/>.</param>
        /// <param name="plus">Tovary <see cref="Plu"/>.</param>
        private void AddMissingStocksFromPlus(
            List<Stock> stocks,
            List<Plu> plus)
        {
            // Works like the category step, but matches stock names. Each new stock uses its name
            // as its description.
            var novy_sklady =
                plus
                    .Select(plu => plu.StockName)
                    .Where(stockName => !string.IsNullOrEmpty(stockName))
                    .Distinct()
                    .Where(stockName => !stocks.Any(stock => stock.Name == stockName))
                    .Select(stockName => new Stock
                    {
                        Name = stockName,
                        Description = stockName,
                    });

            stocks.AddRange(novy_sklady);
        }


        /// <summary>
        /// Získa zoznam objednávkových staníc na základe zoznamu Plu.
        /// </summary>
        /// <param name="plus">Zoznam Plu.</param>
        private OrderEndpoint[] GetOrderEndpointsFromPlus(
            List<Plu> plus)
        {
            // Every endpoint built here has this type, an empty address, default settings and is
            // inactive. The only thing that comes from the goods is the name.
            const string EndpointType = "Generic";

            // Names are taken from all goods, duplicates are removed, and empty or null names are
            // dropped. Each remaining name appears once, in order of first appearance.
            var endpoints =
                plus
                    .SelectMany(plu => plu.OrderEndpointNames)
                    .Distinct()
                    .Where(i => !string.IsNullOrEmpty(i));

            var result = new List<OrderEndpoint>();

            foreach (var endpointName in endpoints)
            {
                var endpoint = new OrderEndpoint
                {
                    Address = string.Empty,
                    IsActive = false,
                    Name = endpointName,
                    Settings = new OrderEndpointSettings(),
                    Type = EndpointType,
                };
                result.Add(endpoint);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Spáruje čiarové kódy so záznamami tovarov <see cref="IPlu"/>.
        /// </summary>
        /// <param name="barcodes">Záznamy čiarových kódov <see cref="BarcodeMappingDbfRow"/>.</param>
        /// <param name="plus">Záznamy tovarov <see cref="IPlu"/>.</param>
        private void ApplyBarcodesToPlus(
            IEnumerable<BarcodeMappingDbfRow> barcodes,
            IEnumerable<IPlu> plus)
        {
            foreach (var mapping in barcodes)
            {
                // A mapping row is used only when its goods code parses as an int and both the
                // stock name and the barcode are non-empty. int.TryParse accepts surrounding
                // whitespace, so " 42" matches code 42. Rows that fail the check are skipped
                // without an error.
                if (int.TryParse(mapping.PluCode, out int barcodeMappingPluCode) &&
                    !string.IsNullOrEmpty(mapping.PluStockName) &&
                    !string.IsNullOrEmpty(mapping.Barcode))
                {
                    var barcodeMappingStockName = mapping.PluStockName;

                    // Matches goods by stock name and numeric code together. Every match gets the
                    // barcode, and a barcode that appears twice in the table is added twice.
                    var plu_matching_list = plus.Where(i =>
                        i.StockName == barcodeMappingStockName &&
                        i.Code == barcodeMappingPluCode);

                    foreach (var plu in plu_matching_list)
                    {
                        plu.Codes.Add(mapping.Barcode);
                    }
                }
            }
        }

        /// <summary>
        /// Spáruje receptúry so záznamami tovarov <see cref="Plu"/>.
        /// </summary>
        /// <param name="receipts">Záznamy receptúr <see cref="ReceiptDbfRow"/>.</param>
        /// <param name="plus">Záznamy tovarov <see cref="Plu"/>.</param>
        private void ApplyReceiptsToPlus(
            IEnumerable<ReceiptDbfRow> receipts,
            IEnumerable<Plu> plus)
        {
            if (receipts is null)
            {
                throw new ArgumentNullException(nameof(receipts));
            }

            if (plus is null)
            {
                throw new ArgumentNullException(nameof(plus));
            }

            foreach (var mapping in receipts)
            {
                // A receipt row needs a quantity, a parseable recipe code, a recipe stock name, a
                // parseable ingredient code and an ingredient stock name. Rows missing any of
                // these are skipped.
                if (mapping.Quantity != null &&
                    int.TryParse(mapping.PluCode, out var pluCode) &&
                    !string.IsNullOrEmpty(mapping.PluStockName) &&
                    int.TryParse(mapping.ReceiptItemPluCode, out var pricelistItemPluCode) &&
                    !string.IsNullOrEmpty(mapping.ReceiptItemPluStockName))
                {
                    var pluStockName = mapping.PluStockName;

                    // Only goods of type Recipe can receive items, so a row that names a
                    // non-recipe good adds nothing. The query is lazy and is enumerated only if an
                    // item is built below.
                    var plu_matching_list = plus.Where(i =>
                        i.StockName == pluStockName &&
                        i.Code == pluCode &&
                        i.Type == PluType.Recipe);

                    var receiptItemPluStockName = mapping.ReceiptItemPluStockName;
                    var receiptItemPluId = new PluId(pricelistItemPluCode, receiptItemPluStockName);
                    // The ingredient must itself be among the loaded goods. If it is not, the row
                    // is dropped, because the unit for the quantity comes from the ingredient.
                    var receiptItemPlu = plus.FirstOrDefault(receiptItemPluId);
                    if (receiptItemPlu != null)
                    {
                        var unit = receiptItemPlu.Unit;
                        var quantityAmount = mapping.Quantity.Value;
                        var quantity = new Quantity(quantityAmount, unit);

                        // Zero-amount rows are skipped, so no recipe holds an empty item.
                        if (quantity.Amount != decimal.Zero)
                        {
                            // The same item instance is appended to every matching recipe. Items
                            // are added in table row order.
                            var item = new PluReceiptItem(new PluId(pricelistItemPluCode, receiptItemPluStockName), quantity);

                            foreach (var plu in plu_matching_list)
                            {
                                // A recipe with no receipt yet gets an empty one on its first
                                // item. Recipes that match no row keep a null receipt.
                                plu.Receipt ??= new PluReceipt();
                                plu.Receipt.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces all data in the tables with the data of the stock context.
        /// </summary>
        /// <param name="context">The stock context.</param>
        protected override void ReplaceAllInternal(
            IStockContext context)
        {
            // The rates are ordered by category before writing. Load numbers VAT rows by position,
            // so a context with categories 2, 0 and 1 is written as rows 0, 1 and 2. The same
            // ordered array is passed to the goods row factory below.
            var vats = context
                .Vats
                .OrderBy(i => i.Category)
                .ToArray();

            var rows_Vats = new List<VatDbfRow>(vats.Length);
            foreach (var vat in vats)
            {
                VatDbfRow row;
                try
                {
                    row = VatDbfRow.FromVat(vat);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní sadzby DPH číslo '{vat.Category}'.", ex);
                }

                rows_Vats.Add(row);
            }

            // Every row is converted before the table is dropped, so a conversion error leaves
            // this table untouched. Tables rewritten earlier in this method stay rewritten. Each
            // table below follows the same convert, drop and add order.
            this.vats.Drop();
            this.vats.AddRange(rows_Vats);

            var contextArticleCategories = context.ArticleCategories;
            var rows_ArticleCategory = new List<ArticleCategoryDbfRow>(contextArticleCategories.Length);
            foreach (var articleCategory in contextArticleCategories)
            {
                ArticleCategoryDbfRow row;
                try
                {
                    row = ArticleCategoryDbfRow.FromArticleCategory(articleCategory);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní tovarovej skupiny (nazov '{articleCategory.Label}', popis '{articleCategory.Description}')", ex);
                }

                rows_ArticleCategory.Add(row);
            }

            this.articleCategories.Drop();
            this.articleCategories.AddRange(rows_ArticleCategory);

            // Companies are split by type. A company whose type is neither Supplier nor Purchaser
            // is written to neither table.
            var suppliers = context
                .Companies
                .Where(i => i.Type == CompanyType.Supplier);

            var rows_Supplier = new List<SupplierDbfRow>();
            foreach (var supplier in suppliers)
            {
                SupplierDbfRow row;
                try
                {
                    row = SupplierDbfRow.FromCompany(supplier);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní dodávateľa (názov '{supplier.Name}', IČO '{supplier.CRN}')", ex);
                }

                rows_Supplier.Add(row);
            }

            this.suppliers.Drop();
            this.suppliers.AddRange(rows_Supplier);

            var purchasers = context
                .Companies
                .Where(i => i.Type == CompanyType.Purchaser);

            var rows_Purchasers = new List<PurchaserDbfRow>();
            foreach (var purchaser in purchasers)
            {
                PurchaserDbfRow row;
                try
                {
                    row = PurchaserDbfRow.FromCompany(purchaser);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní odberateľa (názov '{purchaser.Name}', IČO '{purchaser.CRN}')", ex);
                }

                rows_Purchasers.Add(row);
            }

            this.purchasers.Drop();
            this.purchasers.AddRange(rows_Purchasers);

            var tovary = context.Plus;
            var rows_Plu = new List<PluDbfRow>(tovary.Length);

            // The same formats are used as on load, so names and descriptions are produced in a
            // matching way.
            var pluImportNameFormat = this.pluImportNameFormat;
            var pluImportDescriptionFormat = this.pluImportDescriptionFormat;

            foreach (var plu in tovary)
            {
                PluDbfRow row;
                try
                {
                    // Each goods row also receives the category-ordered VAT array.
                    row = PluDbfRow.FromPlu(
                        plu,
                        vats,
                        pluImportNameFormat,
                        pluImportDescriptionFormat);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní tovaru (kód '{plu.Code}', sklad '{plu.StockName}')", ex);
                }

                rows_Plu.Add(row);
            }

            this.plus.Drop();
            this.plus.AddRange(rows_Plu);

            // Only goods with a non-empty receipt produce rows, and each may produce several. Rows
            // are sorted by stock name and then by code. The code is a string, so "10" sorts
            // before "9". This conversion is not wrapped, so its errors are not rethrown as
            // InvalidOperationException.
            var receipts = context
                .Plus
                .Where(i => i.Receipt != null && i.Receipt.Count > 0)
                .SelectMany(ReceiptDbfRow.FromPlu)
                .OrderBy(i => i.PluStockName)
                .ThenBy(i => i.PluCode)
                .ToArray();

            this.receipts.Drop();
            this.receipts.AddRange(receipts);

            var rows_Stocks = new List<StockDbfRow>();
            var contextStocks = context.Stocks;
            foreach (var stock in contextStocks)
            {
                StockDbfRow row;
                try
                {
                    row = StockDbfRow.FromStock(stock);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri exportovaní skladu '{stock.Name}'", ex);
                }

                rows_Stocks.Add(row);
            }

            this.stocks.Drop();
            this.stocks.AddRange(rows_Stocks);

            var barcodes = new List<BarcodeMappingDbfRow>();

            // Goods with a null or empty code list are skipped. Each remaining code becomes one
            // row.
            foreach (var plu in context.Plus.Where(plu => plu.Codes?.Count > 0))
            {
                foreach (var barcode in plu.Codes)
                {
                    // The code is written as the decimal text of the int, which is the form the
                    // barcode step on load parses back.
                    BarcodeMappingDbfRow row = new BarcodeMappingDbfRow
                    {
                        Barcode = barcode,
                        PluCode = plu.Code.ToString(),
                        PluStockName = plu.StockName,
                    };

                    barcodes.Add(row);
                }
            }

            this.barcodes.Drop();
            this.barcodes.AddRange(barcodes);
        }

        #endregion
    }
}
