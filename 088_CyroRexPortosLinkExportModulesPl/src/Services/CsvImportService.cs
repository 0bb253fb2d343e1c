/*
 * Imports PLU records from a CSV file into the server, and exports the server's PLUs back to a CSV
 * file. On import, the rows are parsed on a worker thread. The method then loads the server's
 * existing PLUs, domestic currency, VAT rates, article categories, stocks and order endpoints, and
 * turns each row into a PLU delta. From those deltas it derives the missing categories, stocks and
 * order endpoints, applies them, applies the PLU deltas, and finally posts optional stock income
 * and outcome transfers. Export loads VATs and PLUs, sorts them and writes them out. Both
 * directions share one CsvHelper configuration built from the application culture.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Models;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Extensions;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Services
{
    /// <summary>
    /// Every API sub-client comes from the single PortosClient passed to the constructor, so all
    /// server calls of one import or export go through that client.
    /// </summary>
    public class CsvImportService : ICsvImportService
    {
        private readonly ICsvImportSettings settings;
        private readonly ArticleCategoryApiClient articleCategoryApi;
        private readonly ICurrencyService currencyService;
        private readonly OrderEndpointApiClient orderEndpointApi;
        private readonly PluApiClient pluApi;
        private readonly StockApiClient stockApi;
        private readonly StockTransferApiClient stockTransferApi;
        private readonly VatApiClient vatApiClient;

        /// <summary>
        /// Built once from the application culture setting. Every CSV read and write formats
        /// numbers and dates through it, so a file exported under one culture setting may not parse
        /// under another.
        /// </summary>
        private readonly CultureInfo cultureInfo;

        /// <summary>
        /// appSettings and apiClient are only read here and never stored.
        /// CultureInfo.CreateSpecificCulture throws if appSettings.Culture is not a known culture
        /// name.
        /// </summary>
        public CsvImportService(IAppSettings appSettings, ICsvImportSettings settings, ICurrencyService currencyService, CyroRex.mPOS.ApiClient.PortosClient apiClient)
        {
            if (appSettings is null) { throw new ArgumentNullException(nameof(appSettings)); }
            if (apiClient is null) { throw new ArgumentNullException(nameof(apiClient)); }

            cultureInfo = CultureInfo.CreateSpecificCulture(appSettings.Culture);
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            this.articleCategoryApi = apiClient.ArticleCategories;
            this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
            this.orderEndpointApi = apiClient.OrderEndpoints;
            this.pluApi = apiClient.Plus;
            this.stockApi = apiClient.Stocks;
            this.stockTransferApi = apiClient.StockTransfers;
            this.vatApiClient = apiClient.Vats;
        }


        #region Methods

        /// <summary>
        /// Runs in a fixed order: read file, fetch server data, build deltas, create categories,
        /// stocks and order endpoints, apply PLU deltas, then income and outcome transfers.
        /// Cancellation is checked before each step, and each step reports progress first. The
        /// first exception stops the whole run, and deltas already applied are not undone here. The
        /// result counts creations and updates per kind.
        /// </summary>
        public async Task<ICsvImportResult> ImportFromCsvAsync(
            string csvFilePath,
            char separatorChar,
            UserInfo userInfo,
            IProgress<ProgressValue> progress,
            CancellationToken cancellationToken)
        {
            if (progress is null) { throw new ArgumentNullException(nameof(progress)); }

            const uint readValueCount = 1;
            const uint getDataCount = 6;
            const uint analyzeCount = 1;
            const uint updateServerDataCount = 6;

            // 1 + 6 + 1 + 6 = 14, and each report pre-increments currentStep, so the reports run
            // from 1 of 14 to 14 of 14. Adding or removing a reported step means changing one of
            // these constants too.
            var totalSteps = readValueCount + getDataCount + analyzeCount + updateServerDataCount;
            var currentStep = 0U;

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie obsahu súboru"));

            // Parsing runs on the thread pool. The token only stops the task before it starts;
            // once CsvHelper is reading, the file is parsed to the end.
            var csvEntries = await Task.Run(() => ImportPlusFromCsvFile(csvFilePath, separatorChar), cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie existujúcich tovarov"));
            var pluGetResult = await pluApi.GetAll(cancellationToken).ConfigureAwait(false);
            var plus = pluGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            // The code provider is fed first the server's PLUs and then the PLU ids found in the
            // CSV. Entries whose GetPluIdOrDefault returns no value are filtered out before the
            // second SetData. It has to be filled before PluDeltaCollection receives it.
            var pluCodeProvider = new PluCodeProvider();
            pluCodeProvider.SetData(plus);

            var pluCodes = csvEntries.Select(i => i.GetPluIdOrDefault()).Where(i => i.HasValue).Select(i => i.Value).ToList();
            pluCodeProvider.SetData(pluCodes);

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie domácej meny"));
            var domesticCurrencyLabel = await currencyService.GetDomesticCurrencyLabel(cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie sadzieb DPH"));
            var vatGetResult = await vatApiClient.GetAll(cancellationToken).ConfigureAwait(false);
            var vats = vatGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie existujúcich tovarových skupín"));
            var articleCategoryGetResult = await articleCategoryApi.GetAll(cancellationToken).ConfigureAwait(false);
            var articleCategories = articleCategoryGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie existujúcich skladov"));
            var stockGetResult = await stockApi.GetAll(cancellationToken).ConfigureAwait(false);
            var stocks = stockGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Získavanie existujúcich objednávkových zariadení"));
            var orderEndpointGetResult = await orderEndpointApi.GetAll(cancellationToken).ConfigureAwait(false);
            var orderEndpoints = orderEndpointGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Analýza súboru"));

            // The factory gets the domestic currency label fetched above. The delta collection
            // matches entries against the server PLUs and VAT rates loaded in the earlier steps.
            var pluFactory = new PluFactory(domesticCurrencyLabel, settings);
            var deltaCollection = new PluDeltaCollection(settings, pluFactory, pluCodeProvider, plus, vats);

            var count = csvEntries.Count;
            // Entries are added in file order. A failure is rethrown with the 1-based position and
            // the original exception as inner. For example, the third of 10 entries failing gives
            // "číslo 3 z 10".
            for (int i = 0; i < count; i++)
            {
                try
                {
                    var entry = csvEntries[i];
                    deltaCollection.Add(entry);
                }
                catch (Exception ex)
                {
                    var message = $"Spracovanie položky číslo {(i + 1)} z {count} zlyhalo.";
                    throw new InvalidOperationException(message, ex);
                }
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Vytváranie chýbajúcich tovarových skupín"));
            // The categories needed by the PLU deltas are merged with the existing ones. Each
            // resulting delta is then applied one at a time and awaited in sequence. Stocks and
            // order endpoints follow the same pattern, and all three run before the PLU step.
            var articleCategoryDeltaCollection = new ArticleCategoryDeltaCollection(articleCategories);
            var partialArticleCategories = deltaCollection.GetPartialArticleCategories();
            articleCategoryDeltaCollection.AddRange(partialArticleCategories);

            foreach (var delta in articleCategoryDeltaCollection)
            {
                await delta.ApplyAsync(articleCategoryApi, cancellationToken).ConfigureAwait(false);
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Vytváranie chýbajúcich skladov"));
            var stockDeltaCollection = new StockDeltaCollection(stocks);
            var partialStocks = deltaCollection.GetPartialStocks();
            stockDeltaCollection.AddRange(partialStocks);

            foreach (var delta in stockDeltaCollection)
            {
                await delta.ApplyAsync(stockApi, cancellationToken).ConfigureAwait(false);
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Vytváranie chýbajúcich objednávkových zariadení"));
            var orderEndpointDeltaCollection = new OrderEndpointDeltaCollection(orderEndpoints);
            var partialOrderEndpoints = deltaCollection.GetPartialOrderEndpoints();
            orderEndpointDeltaCollection.AddRange(partialOrderEndpoints);

            foreach (var delta in orderEndpointDeltaCollection)
            {
                await delta.ApplyAsync(orderEndpointApi, cancellationToken).ConfigureAwait(false);
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Synchronizácia tovarov so serverom"));
            var deltasCount = deltaCollection.Count;
            // An index loop is used so a failure can name the delta's 1-based position. Only a
            // message is thrown here, with no inner exception. For a server validation error, the
            // first error's message and member name are appended, for example ": <message>
            // (<member>)".
            for (int i = 0; i < deltasCount; i++)
            {
                try
                {
                    var delta = deltaCollection[i];
                    await delta.ApplyAsync(pluApi, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    var message = $"Synchronizovanie položky číslo {(i + 1)} z {deltasCount} so serverom zlyhalo";

                    if (ex is ApiResponseException responseEx && responseEx.Response.IsValidationError())
                    {
                        var validationResult = responseEx.Response.ModelState.ToValidationResult();
                        var firstError = validationResult.Errors.First();

                        message += $": {firstError.Message} ({firstError.MemberName})";
                    }

                    throw new InvalidOperationException(message);
                }
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Vytváranie skladovej príjemky"));

            // Income and outcome are built from the same factory, deltas, VAT rates, user and
            // currency label. When either comes back null, nothing is posted for it and its item
            // count in the result is 0.
            var stockTransferFactory = new StockTransferFactory(pluApi, deltaCollection, vats, userInfo, domesticCurrencyLabel);

            var stockTransferIncome = await stockTransferFactory.GetIncomeOrDefaultAsync(cancellationToken).ConfigureAwait(false);
            if (stockTransferIncome != null)
            {
                var dto = mPOS.Core.DTOs.StockTransferDto.Create(stockTransferIncome);
                _ = await stockTransferApi.Create(dto, cancellationToken);
            }

            cancellationToken.ThrowIfCancellationRequested();
            progress.Report(ProgressValue.Create(++currentStep, totalSteps, "Vytváranie skladovej výdajky"));

            var stockTransferOutcome = await stockTransferFactory.GetOutcomeOrDefaultAsync(cancellationToken).ConfigureAwait(false);
            if (stockTransferOutcome != null)
            {
                var dto = mPOS.Core.DTOs.StockTransferDto.Create(stockTransferOutcome);
                _ = await stockTransferApi.Create(dto, cancellationToken);
            }

            // Only deltas in the Creation or Update state are counted, so deltas in any other
            // state appear in neither count.
            return new CsvImportResult
            {
                CreatedArticleCategoriesCount = (uint)articleCategoryDeltaCollection.Count(i => i.State == DeltaState.Creation),
                UpdatedArticleCategoriesCount = (uint)articleCategoryDeltaCollection.Count(i => i.State == DeltaState.Update),
                CreatedOrderEndpointsCount = (uint)orderEndpointDeltaCollection.Count(i => i.State == DeltaState.Creation),
                UpdatedOrderEndpointsCount = (uint)orderEndpointDeltaCollection.Count(i => i.State == DeltaState.Update),
                CreatedPlusCount = (uint)deltaCollection.Count(i => i.State == DeltaState.Creation),
                UpdatedPlusCount = (uint)deltaCollection.Count(i => i.State == DeltaState.Update),
                CreatedStocksCount = (uint)stockDeltaCollection.Count(i => i.State == DeltaState.Creation),
                UpdatedStocksCount = (uint)stockDeltaCollection.Count(i => i.State == DeltaState.Update),
                IncomePlusCount = (uint)(stockTransferIncome?.Items.Count ?? 0),
                OutcomePlusCount = (uint)(stockTransferOutcome?.Items.Count ?? 0)
            };
        }

        /// <summary>
        /// Reads the whole file as UTF-8 into memory. The records are materialized inside the try
        /// block, while the readers are still open, so that row parse errors raised during
        /// enumeration are caught. Such errors are wrapped in a message asking the user to check
        /// the file content and the delimiter.
        /// </summary>
        private IReadOnlyList<PluCsvEntry> ImportPlusFromCsvFile(string csvFilePath, char separatorChar)
        {
            if (string.IsNullOrWhiteSpace(csvFilePath)) { throw new ArgumentException("Invalid CSV file path.", nameof(csvFilePath)); }

            using (var streamReader = new StreamReader(csvFilePath, Encoding.UTF8))
            {
                var configuration = CreateConfiguration(separatorChar);

                using (var csvReader = new CsvReader(streamReader, configuration))
                {
                    try
                    {
                        return csvReader.GetRecords<PluCsvEntry>().ToReadOnlyCollection();
                    }
                    catch (Exception ex)
                    {
                        var message = "Údaje zo súboru sa nepodarilo prečítať. Overte obsah súboru a použitý oddeľovací znak.";
                        throw new InvalidOperationException(message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the StreamWriter(path) constructor, which overwrites an existing file and writes
        /// UTF-8 without a byte order mark. The shared configuration writes a header row first, so
        /// the import side can read the file back with the same delimiter.
        /// </summary>
        private void ExportPlusToCsvFile(string csvFilePath, char separatorChar, IEnumerable<PluCsvEntry> csvEntries)
        {
            if (string.IsNullOrWhiteSpace(csvFilePath)) { throw new ArgumentException("Invalid CSV file path.", nameof(csvFilePath)); }

            using (var streamWriter = new StreamWriter(csvFilePath))
            {
                var configuration = CreateConfiguration(separatorChar);

                using (var csv = new CsvWriter(streamWriter, configuration))
                {
                    csv.WriteRecords(csvEntries);
                }
            }
        }

        /// <summary>
        /// A header row is required. Blank lines are skipped. The empty MissingFieldFound handler
        /// lets rows with fewer columns than expected load instead of throwing, and a null
        /// HeaderValidated stops missing header columns from failing the read. Number parsing
        /// follows cultureInfo: under a culture whose decimal separator is a comma, "1,5" reads as
        /// 1.5, so the delimiter should differ from that separator.
        /// </summary>
        private CsvConfiguration CreateConfiguration(char delimiter)
        {
            return new CsvConfiguration(cultureInfo)
            {
                HasHeaderRecord = true,
                IgnoreBlankLines = true,
                MissingFieldFound = (fields, index, context) => { },
                HeaderValidated = null,
                Delimiter = delimiter.ToString()
            };
        }

        /// <summary>
        /// Progress is reported as 0, 1 and 2 of 3, each before its step starts. The token is
        /// passed to the API calls and to Task.Run, with no explicit cancellation checks between
        /// steps. PLUs are sorted by stock name, then by code, and each is converted with the VAT
        /// list so its rate can be resolved.
        /// </summary>
        public async Task ExportToCsvAsync(string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (progress is null) { throw new ArgumentNullException(nameof(progress)); }

            progress.Report(ProgressValue.Create(0, 3, "Získavam sadzby DPH serveru"));
            var vatGetResult = await vatApiClient.GetAll(cancellationToken).ConfigureAwait(false);
            var vats = vatGetResult.Items.Select(i => i.ToModel()).ToReadOnlyCollection();

            progress.Report(ProgressValue.Create(1, 3, "Získavam tovary zo serveru"));
            var pluGetResult = await pluApi.GetAll(cancellationToken).ConfigureAwait(false);
            var plusToExport = pluGetResult
                .Items
                .OrderBy(i => i.StockName)
                .ThenBy(i => i.Code)
                .Select(i => PluCsvEntry.Create(i.ToModel(), vats))
                .ToReadOnlyCollection();

            progress.Report(ProgressValue.Create(2, 3, "Exportujem tovary do CSV súboru"));
            // The file is written on the thread pool. As with the import, the token only prevents
            // the write from starting.
            await Task.Run(() => ExportPlusToCsvFile(csvFilePath, separatorChar, plusToExport), cancellationToken).ConfigureAwait(false);
        }

        #endregion

    }
}
