/*
 * Gathers configuration and data from the module settings, the Portos API, local services and the
 * Kros Omega database, and builds the context objects that carry out each export. The context
 * builders read their settings in a guarded block, then load local PLUs and other data.
 * UploadMissingSalesReports hands the sale context straight to its export. SynchronizePlus builds
 * a PlusDelta from local PLUs, remote stock items, article categories, the domestic currency label
 * and a VAT converter, then syncs it. Apart from the injected services and clients, no state is
 * kept between calls.
 */
using CyroRex.KrosOmegaClient.Models;
using CyroRex.KrosOmegaClient.Repositories;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Services
{
    public class KrosOmegaServiceAdapter : IKrosOmegaServiceAdapter
    {
        private readonly IKrosOmegaModuleSettings settings;
        private readonly IDailySalesReportService dailySalesReports;
        private readonly IFiscalService fiscals;
        private readonly ITicketService tickets;
        private readonly ArticleCategoryApiClient articleCategories;
        private readonly PluApiClient plus;
        private readonly IPluService pluService;
        private readonly ICurrencyService currencies;
        private readonly VatApiClient vats;

        /// <summary>
        /// The article category, PLU and VAT clients are taken from the one PortosClient here, so
        /// later calls reuse them.
        /// </summary>
        public KrosOmegaServiceAdapter(
            IKrosOmegaModuleSettings settings,
            PortosClient apiClient,
            ICurrencyService currencies,
            IDailySalesReportService dailySalesReports,
            ITicketService tickets,
            IFiscalService fiscals,
            IPluService pluService
        )
        {
            this.settings = settings;
            this.dailySalesReports = dailySalesReports;
            this.fiscals = fiscals;
            this.tickets = tickets;
            this.articleCategories = apiClient.ArticleCategories;
            this.plus = apiClient.Plus;
            this.pluService = pluService;
            this.currencies = currencies;
            this.vats = apiClient.Vats;
        }

        public async Task<PlusExportContext> CreatePlusExportContext(CancellationToken cancellationToken)
        {
            string krosStockName;
            string krosStockCode;
            string localStockName;

            // Reading settings can throw, so any failure is rewrapped as InvalidOperationException
            // with a message about configuration values and the cause kept as the inner exception;
            // the other builders below follow the same pattern.
            try
            {
                krosStockName = settings.KrosStockName;
                krosStockCode = settings.KrosStockCode;
                localStockName = settings.LocalStockName;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri získavaní konfiguračných hodnôt:", ex);
            }

            // VATs and local PLUs are fetched one after the other, and the converter is built last
            // from the three configured VAT category bytes.
            var localVats = await GetVats(cancellationToken);
            var localPlus = await GetLocalPlus(localStockName, cancellationToken);
            var vatConverter = CreateVATCategoryConverter();

            return new PlusExportContext(
                krosStockName,
                krosStockCode,
                localPlus,
                localVats,
                vatConverter);
        }

        public async Task<SaleExportStatus> UploadMissingSalesReports(DateTime? lastSyncDate, CancellationToken cancellationToken)
        {
            // A new context is built on each call, so settings and local PLUs are read again every
            // time.
            var saleExportContext = await CreateSaleExportContext(lastSyncDate, cancellationToken);
            return await saleExportContext.ExportMissingSalesReports(cancellationToken);
        }

        private async Task<SaleExportContext> CreateSaleExportContext(DateTime? lastSyncDate, CancellationToken cancellationToken)
        {
            string krosStockName;
            string localStockName;
            string databaseConnectionString;
            DateTime? synchronizeFrom;
            int syncThresholdDays;
            string exportFilePath;

            try
            {
                synchronizeFrom = settings.SynchronizeFrom;
                krosStockName = settings.KrosStockName;
                localStockName = settings.LocalStockName;
                databaseConnectionString = settings.DatabaseConnectionString;
                syncThresholdDays = settings.SyncTresholdInDays;
                exportFilePath = settings.ExportFilePath;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri získavaní konfiguračných hodnôt: ", ex);
            }

            // The start date may be null when neither a last sync nor SynchronizeFrom is set, and
            // SaleExportContext receives it as it is.
            var currentSyncDate = GetCurrentSyncDate(lastSyncDate, synchronizeFrom, syncThresholdDays);
            var activeFiscals = await fiscals.GetAllActive(cancellationToken);
            var localPlus = await GetLocalPlus(localStockName, cancellationToken);
            // The repository is opened on the Kros Omega connection string from the settings.
            var stockTransfersRepo = new StockTransfersRepository(databaseConnectionString);

            return new SaleExportContext(
                currentSyncDate,
                stockTransfersRepo,
                dailySalesReports,
                tickets,
                localPlus,
                activeFiscals,
                krosStockName,
                localStockName,
                exportFilePath
                );
        }

        /// <summary>
        /// Steps back from the last sync by the threshold and never starts before SynchronizeFrom.
        /// Abs makes the threshold's sign irrelevant: a last sync on day 10 with a threshold of 3
        /// or -3 gives day 7. A SynchronizeFrom of day 8 is later and replaces it, while one of day
        /// 5 does not. Without a last sync, SynchronizeFrom is returned, possibly null.
        /// </summary>
        private DateTime? GetCurrentSyncDate(DateTime? lastSyncDate, DateTime? synchronizeFrom, int syncThresholdDays)
        {
            DateTime? currentSyncDate = lastSyncDate.HasValue
                ? lastSyncDate.Value.AddDays(System.Math.Abs(syncThresholdDays) * -1)
                : default(DateTime?);

            if (!currentSyncDate.HasValue)
            {
                currentSyncDate = synchronizeFrom;
            }
            else if (synchronizeFrom.HasValue && DateTime.Compare(synchronizeFrom.Value, currentSyncDate.Value) > 0)
            {
                currentSyncDate = synchronizeFrom;
            }

            return currentSyncDate;
        }

        public async Task<long> SynchronizePlus(DateTime? lastSyncDate, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            // Checked first so that no data is loaded when progress is missing.
            if (progress is null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            var pluDelta = await CreatePlusDelta(lastSyncDate, cancellationToken);
            // Checked again after loading so that a cancelled run sends nothing to the API.
            cancellationToken.ThrowIfCancellationRequested();
            return await pluDelta.Synchronize(this.plus, this.articleCategories, progress, cancellationToken);
        }

        /// <summary>
        /// Vytvorí PlusDelta objekt, ktorý obopáľa lokálne a vzdialené PLU.
        /// PlusDelta následne obsahuje aj štatistiku o rozdieloch a ak je potrebná aj synchronizáciu.
        /// </summary>
        /// <param name="lastSyncDate">Dátum poslednej synchronizácie.
        /// Zoznam sa následne filtruje len na PLU editované po uvedenom dátume. Ak je null vráti sa kompletný zoznam PLU.</param>
        private async Task<PlusDelta> CreatePlusDelta(DateTime? lastSyncDate, CancellationToken cancellationToken)
        {
            string krosStockName;
            string localStockName;
            string databaseConnectionString;

            try
            {
                krosStockName = settings.KrosStockName;
                localStockName = settings.LocalStockName;
                databaseConnectionString = settings.DatabaseConnectionString;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri získavaní konfiguračných hodnôt: ", ex);
            }

            var localPlus = await GetLocalPlus(localStockName, cancellationToken);
            // Remote items are read synchronously from the Kros database, with lastSyncDate passed
            // on to GetStockByName.
            var remotePlus = GetRemotePlus(lastSyncDate, databaseConnectionString, krosStockName);
            var localArticleCategories = await GetLocalArticleCategories(cancellationToken);
            var currencyLabel = await currencies.GetDomesticCurrencyLabel(cancellationToken);
            var vatConverter = CreateVATCategoryConverter();
            cancellationToken.ThrowIfCancellationRequested();
            return new PlusDelta(localPlus, remotePlus, localArticleCategories, localStockName, currencyLabel, vatConverter);
        }

        /// <summary>
        /// Turns the higher, lower and zero VAT rate settings into the converter that PluDelta uses
        /// to map Kros VAT rates when creating and updating PLUs.
        /// </summary>
        private VATCategoryConverter CreateVATCategoryConverter()
        {
            try
            {
                byte higherVATRateCategory = settings.HigherVATRateCategory;
                byte lowerVATRateCategory = settings.LowerVATRateCategory;
                byte zeroVATRateCategory = settings.ZeroVATRateCategory;
                return new VATCategoryConverter(higherVATRateCategory, lowerVATRateCategory, zeroVATRateCategory);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nastala chyba pri získavaní konfiguračných hodnôt: ", ex);
            }
        }

        private async Task<Plu[]> GetLocalPlus(string localStockName, CancellationToken cancellationToken)
        {
            return await this.pluService.GetAll(localStockName, cancellationToken);
        }

        private StockItem[] GetRemotePlus(DateTime? lastSyncDate, string databaseConnectionString, string krosStockName)
        {
            // An empty string is rejected just like null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(databaseConnectionString))
            {
                throw new ArgumentNullException(nameof(databaseConnectionString));
            }

            if (string.IsNullOrEmpty(krosStockName))
            {
                throw new ArgumentNullException(nameof(krosStockName));
            }

            var repo = new StocksRepository(databaseConnectionString);
            var krosStock = repo.GetStockByName(krosStockName, lastSyncDate);

            // A null result means the configured stock name was not found in the Kros Omega
            // database.
            if (krosStock is null)
            {
                throw new InvalidOperationException($"Sklad s názvom '{krosStockName}' nebol nájdený v databáze Kros Omega.");
            }

            // ToArray copies the items into a new array for the caller.
            return krosStock.Items.ToArray();
        }

        /// <summary>
        /// Maps each returned DTO to its model with ToModel; GetVats below does the same for VATs.
        /// </summary>
        private async Task<ArticleCategory[]> GetLocalArticleCategories(CancellationToken cancellationToken)
        {
            var collectionResult = await this.articleCategories.GetAll(cancellationToken);
            return collectionResult.Items.Select(i => i.ToModel()).ToArray();
        }

        private async Task<Vat[]> GetVats(CancellationToken cancellationToken)
        {
            var collectionResult = await this.vats.GetAll(cancellationToken);
            return collectionResult.Items.Select(i => i.ToModel()).ToArray();
        }
    }
}
