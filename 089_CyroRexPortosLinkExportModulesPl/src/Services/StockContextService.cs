/*
 * Reads and writes the whole stock context through the Portos API clients. GetData fetches every
 * entity list, sorts it and wraps it in a StockContext. UpdateData pushes a context back by
 * running the export stages in a fixed order and folds each stage's progress into one overall
 * percentage. DeleteData removes the selected entity kinds one record at a time with item-level
 * progress. All three share the API clients taken from one PortosClient.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services
{
    /// <summary>
    /// Implements IStockContextService on top of per-entity API clients and injected export stages.
    /// </summary>
    public class StockContextService : IStockContextService
    {
        private readonly ArticleCategoryApiClient articleCategoryService;
        private readonly CompanyApiClient companyService;
        private readonly PluApiClient pluService;
        private readonly OrderEndpointApiClient orderEndpointService;
        private readonly StockApiClient stockService;
        private readonly VatApiClient vatService;
        /// <summary>
        /// Fixed in the constructor; UpdateData runs the stages in this array's order.
        /// </summary>
        private readonly IExportStage[] exportStages;
        
        public StockContextService(
            PortosClient apiClient,
            UpdateArticleCategoriesExportStage articleCategoriesExportStage,
            UpdateStocksExportStage updateStocksExportStage,
            UpdateOrderEndpointsExportStage updateOrderEndpointsExportStage,
            UpdatePlusExportStage updatePlusExportStage,
            UpdateCompaniesExportStage updateCompaniesExportStage)
        {
            articleCategoryService = apiClient.ArticleCategories;
            companyService = apiClient.Companies;
            pluService = apiClient.Plus;
            orderEndpointService = apiClient.OrderEndpoints;
            stockService = apiClient.Stocks;
            vatService = apiClient.Vats;

            // Order matters: article categories, then stocks, order endpoints, PLUs and finally
            // companies.
            exportStages = new IExportStage[] 
            {
                articleCategoriesExportStage, 
                updateStocksExportStage, 
                updateOrderEndpointsExportStage, 
                updatePlusExportStage,
                updateCompaniesExportStage
            };
        }

        /// <summary>
        /// The six lists are fetched one after another, not in parallel, and any failing call
        /// aborts the whole read.
        /// </summary>
        public async Task<IStockContext> GetData(CancellationToken cancellationToken)
        {
            var articleCategories = await articleCategoryService.GetAll(cancellationToken);
            var plus = await pluService.GetAll(cancellationToken);
            var orderEndpoints = await orderEndpointService.GetAll(cancellationToken);
            var stocks = await stockService.GetAll(cancellationToken);
            var vats = await vatService.GetAll(cancellationToken);
            var partners = await companyService.GetAll(cancellationToken);
            
            // Each list is sorted before conversion, so the context's arrays come out in a stable,
            // readable order.
            var articleCategoriesArray = articleCategories.Items.OrderBy(i => i.Label).Select(i => i.ToModel()).ToArray();
            // Companies flagged IsDefault are left out of the context, so later deletes of
            // Companies never touch them.
            var partnerCompaniesArray = partners.Items.Where(i => !i.IsDefault).OrderBy(i => i.Name).Select(i => i.ToModel()).ToArray();
            // PLUs are grouped by stock name and ordered by code within each stock.
            var plusArray = plus.Items.OrderBy(i => i.StockName).ThenBy(i => i.Code).Select(i => i.ToModel()).ToArray();
            var orderEndpointsArray = orderEndpoints.Items.OrderBy(i => i.Name).Select(i => i.ToModel()).ToArray();
            var stocksArray = stocks.Items.OrderBy(i => i.Name).Select(i => i.ToModel()).ToArray();
            var vatsArray = vats.Items.OrderBy(i => i.Category).Select(i => i.ToModel()).ToArray();

            return new StockContext()
            {
                ArticleCategories = articleCategoriesArray,
                Companies = partnerCompaniesArray,
                Plus = plusArray,
                OrderEndpoints = orderEndpointsArray,
                Stocks = stocksArray,
                Vats = vatsArray
            };
        }

        /// <summary>
        /// Warnings from every stage are concatenated in stage order; an exception from a stage
        /// stops the remaining stages.
        /// </summary>
        public async Task<Warnings> UpdateData(IStockContext context, IProgress<ProgressValue> overallProgress, CancellationToken cancellationToken)
        {
            var warnings = new Warnings();

            var stages = exportStages;
            var stagesCount = stages.Length;
            var stagesCompleted = 0;
            // The lambda captures the loop counter itself, so each report uses the number of
            // stages finished at the time the handler runs.
            var currentStageProgress = new Progress<ProgressValue>(currentProgress => {
                var percentageCompletedStages = (double)stagesCompleted / stagesCount * 100;
                // Each stage is worth 100 / stagesCount percent. With 5 stages, 2 done and the
                // current one at 50%, this gives 40 + 10 = 50 overall.
                var percentageCurrentStage = currentProgress.Perentage / 100d / stagesCount * 100;
                var overallProcessProgress = percentageCompletedStages + percentageCurrentStage;

                overallProgress.Report(ProgressValue.Create(overallProcessProgress));
            });

            // stagesCompleted doubles as the loop index, so it always equals the number of stages
            // already finished.
            for (stagesCompleted = 0; stagesCompleted < stagesCount; stagesCompleted++)
            {
                // Every stage gets the same context and the same wrapped progress, so stages
                // report only their own 0–100% range.
                var stageWarnings = await stages[stagesCompleted].Execute(context, currentStageProgress, cancellationToken);
                warnings.AddRange(stageWarnings);
            }

            return warnings;
        }

        /// <summary>
        /// Deletes only the entity kinds whose flags are set in options, using the records listed
        /// in the context rather than re-reading the server.
        /// </summary>
        public async Task DeleteData(IStockContext context, StockContextDeleteOptions options, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            long itemsProcessed = 0;
            // Total is summed over the selected kinds only. For example, 3 PLUs and 2 VATs
            // selected give 5, and progress runs 1/5 to 5/5. If nothing is selected, nothing is
            // reported.
            var totalItemsCount = 
                (options.HasFlag(StockContextDeleteOptions.Plus) ? context.Plus.LongLength : 0) +
                (options.HasFlag(StockContextDeleteOptions.OrderEndpoints) ? context.OrderEndpoints.LongLength : 0) +
                (options.HasFlag(StockContextDeleteOptions.Stocks) ? context.Stocks.LongLength : 0) +
                (options.HasFlag(StockContextDeleteOptions.ArticleCategories) ? context.ArticleCategories.LongLength : 0) +
                (options.HasFlag(StockContextDeleteOptions.Vats) ? context.Vats.LongLength : 0) +
                (options.HasFlag(StockContextDeleteOptions.Companies) ? context.Companies.LongLength : 0);



            // Kinds are deleted in a fixed order: PLUs, order endpoints, stocks, article
            // categories, VATs, companies.
            if (options.HasFlag(StockContextDeleteOptions.Plus))
            {
                foreach (var plu in context.Plus)
                {
                    // Deletes run one at a time; a failed call throws out of the method, leaving
                    // later records and kinds untouched.
                    await pluService.Delete(plu.Id, cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie tovarov"));
                }
            }

            if (options.HasFlag(StockContextDeleteOptions.OrderEndpoints))
            {
                foreach (var orderEndpoint in context.OrderEndpoints)
                {
                    await orderEndpointService.Delete(orderEndpoint.Name, cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie objednávkových zariadení"));
                }
            }

            if (options.HasFlag(StockContextDeleteOptions.Stocks))
            {
                foreach (var stock in context.Stocks)
                {
                    await stockService.Delete(stock.Name, cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie skladov"));
                }
            }
            
            if (options.HasFlag(StockContextDeleteOptions.ArticleCategories))
            {
                foreach (var articleCategory in context.ArticleCategories)
                {
                    await articleCategoryService.Delete(articleCategory.Label, cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie tovarových skupín"));
                }
            }

            if (options.HasFlag(StockContextDeleteOptions.Vats))
            {
                foreach (var vat in context.Vats)
                {
                    await vatService.Delete(vat.Category, cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie tried DPH"));
                }
            }

            if (options.HasFlag(StockContextDeleteOptions.Companies))
            {
                foreach (var company in context.Companies)
                {
                    // Companies are the only kind deleted by an id obtained through GetId; the
                    // others use Id, Name, Label or Category.
                    await companyService.Delete(company.GetId(), cancellationToken);
                    progress.Report(ProgressValue.Create(++itemsProcessed, totalItemsCount, "Odstraňovanie obchodných partnerov"));
                }
            }

        }
    }
}
