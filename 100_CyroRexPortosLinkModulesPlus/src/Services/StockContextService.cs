/*
 * Loads the server's current article categories, partners, PLUs, order endpoints, stocks and VAT
 * rates into one read-only snapshot, and later pushes a computed delta of those same entity kinds
 * back to the server. GetStockContextAsync fetches the six collections one after another behind a
 * six-step progress adapter. SynchronizeAsync applies the delta in eleven fixed stages through the
 * same injected managers, then creates the income and outcome stock transfers. Within every stage
 * items go one at a time, and the first failure aborts the whole run, wrapped in an
 * InvalidOperationException that identifies the failing item.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal sealed class StockContextService :
    IStockContextProvider,
    IStockContextSynchronizer
{
    #region Private types

    /// <summary>
    /// Read-only holder returned by GetStockContextAsync. Each list must be non-null, but an empty
    /// list is accepted.
    /// </summary>
    private sealed class StockContext : IStockContext
    {
        public IReadOnlyList<ArticleCategory> ArticleCategories { get; }

        public IReadOnlyList<Plu> Plus { get; }

        public IReadOnlyList<OrderEndpoint> OrderEndpoints { get; }

        public IReadOnlyList<Stock> Stocks { get; }

        public IReadOnlyList<VatModel> Vats { get; }

        public IReadOnlyList<Company> Companies { get; }

        public StockContext(
            IReadOnlyList<ArticleCategory> articleCategories,
            IReadOnlyList<Company> companies,
            IReadOnlyList<Plu> plus,
            IReadOnlyList<OrderEndpoint> orderEndpoints,
            IReadOnlyList<Stock> stocks,
            IReadOnlyList<VatModel> vats)
        {
            this.ArticleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.Companies = companies ?? throw new ArgumentNullException(nameof(companies));
            this.Plus = plus ?? throw new ArgumentNullException(nameof(plus));
            this.OrderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
            this.Stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
            this.Vats = vats ?? throw new ArgumentNullException(nameof(vats));
        }
    }

    #endregion

    #region Data

    /// <summary>
    /// The eight managers are the only route to the server, and both public methods read and write
    /// through these same instances.
    /// </summary>
    private readonly IAuthManager authManager;

    private readonly IArticleCategoryManager articleCategoryManager;

    private readonly ICompanyManager companyManager;

    private readonly IOrderEndpointManager orderEndpointManager;

    private readonly IPluManager pluManager;

    private readonly IStockManager stockManager;

    private readonly IStockTransferManager stockTransferManager;

    private readonly IVatManager vatManager;

    #endregion

    #region Constructors

    /// <summary>
    /// Every manager is required, although the auth manager and the stock transfer manager are used
    /// only by SynchronizeAsync.
    /// </summary>
    public StockContextService(
        IAuthManager authManager,
        IArticleCategoryManager articleCategoryManager,
        ICompanyManager companyManager,
        IOrderEndpointManager orderEndpointManager,
        IPluManager pluManager,
        IStockManager stockManager,
        IStockTransferManager stockTransferManager,
        IVatManager vatManager)
    {
        this.authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        this.articleCategoryManager = articleCategoryManager ?? throw new ArgumentNullException(nameof(articleCategoryManager));
        this.companyManager = companyManager ?? throw new ArgumentNullException(nameof(companyManager));
        this.orderEndpointManager = orderEndpointManager ?? throw new ArgumentNullException(nameof(orderEndpointManager));
        this.pluManager = pluManager ?? throw new ArgumentNullException(nameof(pluManager));
        this.stockManager = stockManager ?? throw new ArgumentNullException(nameof(stockManager));
        this.stockTransferManager = stockTransferManager ?? throw new ArgumentNullException(nameof(stockTransferManager));
        this.vatManager = vatManager ?? throw new ArgumentNullException(nameof(vatManager));
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The fetches are awaited one after another rather than in parallel. Each progress report is
    /// sent before its fetch, so a report names the step about to run, not one that has finished.
    /// </summary>
    public async Task<IStockContext> GetStockContextAsync(
        IProgress<ProgressUpdate> progress,
        CancellationToken cancellationToken)
    {
        if (progress == null)
        {
            throw new ArgumentNullException(nameof(progress));
        }

        // The 6 matches the six Report calls below, so adding or removing a fetch means changing
        // it too.
        var progressAdapter = new ProgressUpdateAdapter(6, progress);

        progressAdapter.Report("Získavanie existujúcich tovarových skupín");
        var articleCategories = await this.articleCategoryManager.GetAllAsync(cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavanie existujúcich obchodných partnerov");
        var companies = await this.companyManager.GetAllPartnersAsync(cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavanie existujúcich tovarov");
        var plus = await this.pluManager.GetAllAsync(cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavanie existujúcich objednávkových zariadení");
        var orderEndpoints = await this.orderEndpointManager.GetAllAsync(cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavanie existujúcich skladov");
        var stocks = await this.stockManager.GetAllAsync(cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavanie existujúcich sadzieb DPH");
        // VAT rates are converted to VatModel right away and materialized, so the snapshot holds a
        // fixed list rather than a deferred query.
        var vats = (await this.vatManager.GetAllAsync(cancellationToken).ConfigureAwait(false))
            .Select(VatModel.FromVat)
            .ToList();

        // Partner and PLU results are unwrapped through Items, while the other four managers
        // return their lists directly.
        return new StockContext(articleCategories, companies.Items, plus.Items, orderEndpoints, stocks, vats);
    }

    /// <summary>
    /// The delta is applied in a fixed order: creations and updates of categories, stocks and order
    /// endpoints; then every VAT and partner delta; then PLUs; then deletions of order endpoints,
    /// categories and stocks; and finally the two stock transfers. Because all creations come
    /// before the PLU stage and all deletions after it, those categories, stocks and endpoints
    /// exist on the server while PLUs are applied. Nothing already applied is rolled back when a
    /// later item fails.
    /// </summary>
    public async Task SynchronizeAsync(
        IStockDeltaContext context,
        IProgress<MultiStageProgressUpdate> progress,
        CancellationToken cancellationToken)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        if (progress == null)
        {
            throw new ArgumentNullException(nameof(progress));
        }

        // There are eleven stages: three create/update stages, VATs, partners, PLUs, three
        // deletion stages and the two stock transfers. Each ReportNextStage below starts one, so
        // this count must stay in step with them.
        var progressAdapter = new MultiStageProgressUpdateAdapter(11, progress);

        // This pass takes only deltas whose state IsCreateOrUpdate accepts. DeltaState.Deletion
        // items of the same list get their own stage after the PLUs.
        var articleCategoriesToCreateOrUpdate = context.ArticleCategories
            .Where(i => i.State.IsCreateOrUpdate())
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem tovarové skupiny určené na vytvorenie alebo aktualizáciu", articleCategoriesToCreateOrUpdate.Count);

        for (int i = 0; i < articleCategoriesToCreateOrUpdate.Count; i++)
        {
            var articleCategoryDelta = articleCategoriesToCreateOrUpdate[i];

            // Any failure, including an OperationCanceledException, is wrapped with the 1-based
            // position and the stage total; failing on the third of five categories reports 3 z 5.
            // The loop and the whole method stop there.
            try
            {
                await articleCategoryDelta.ApplyAsync(this.articleCategoryManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie tovarovej skupiny číslo {i + 1} z {articleCategoriesToCreateOrUpdate.Count} so serverom zlyhalo.",
                    exception);
            }

            // Progress advances by one only after a successful apply, so on failure the reported
            // count shows how many items of the stage got through.
            progressAdapter.ReportStageProgress(1);
        }

        var stocksToCreateOrUpdate = context.Stocks
            .Where(i => i.State.IsCreateOrUpdate())
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem sklady určené na vytvorenie alebo aktualizáciu", stocksToCreateOrUpdate.Count);

        for (int i = 0; i < stocksToCreateOrUpdate.Count; i++)
        {
            var stockDelta = stocksToCreateOrUpdate[i];

            try
            {
                await stockDelta.ApplyAsync(this.stockManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie skladu číslo {i + 1} z {stocksToCreateOrUpdate.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        var orderEndpointsToCreateOrUpdate = context.OrderEndpoints
            .Where(i => i.State.IsCreateOrUpdate())
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem objednávkové zariadenia určené na vytvorenie alebo aktualizáciu", orderEndpointsToCreateOrUpdate.Count);

        for (int i = 0; i < orderEndpointsToCreateOrUpdate.Count; i++)
        {
            var orderEndpointDelta = orderEndpointsToCreateOrUpdate[i];

            try
            {
                await orderEndpointDelta.ApplyAsync(this.orderEndpointManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie objednávkového zariadenia číslo {i + 1} z {orderEndpointsToCreateOrUpdate.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        // VAT and partner deltas are not filtered by state. Each one in the list is passed to
        // ApplyAsync, so whatever a delta does for its own state happens here.
        progressAdapter.ReportNextStage("Synchronizujem triedy DPH", context.Vats.Count);

        for (int i = 0; i < context.Vats.Count; i++)
        {
            var vatDelta = context.Vats[i];

            try
            {
                await vatDelta.ApplyAsync(this.vatManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie sadzby DPH číslo {i + 1} z {context.Vats.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        progressAdapter.ReportNextStage("Synchronizujem obchodných partnerov", context.Companies.Count);

        for (int i = 0; i < context.Companies.Count; i++)
        {
            var companyDelta = context.Companies[i];

            try
            {
                await companyDelta.ApplyAsync(this.companyManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie obchodného partnera číslo {i + 1} z {context.Companies.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        progressAdapter.ReportNextStage("Synchronizujem tovary", context.Plus.Count);

        // PLUs are applied in the sequence GetOrderedItems returns rather than in list order.
        var plus = context.Plus.GetOrderedItems().ToList();

        foreach (var plu in plus)
        {
            try
            {
                await plu.ApplyAsync(this.pluManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // The error names the PLU by name, code and stock instead of by position.
                // NewInstance is used when present, otherwise OriginalInstance, which covers
                // deltas that have no new instance.
                var targetPlu = plu.NewInstance ?? plu.OriginalInstance;
                throw new InvalidOperationException(
                    $"Synchronizovanie tovaru (názov '{targetPlu.Name}', kód {targetPlu.Code}, sklad '{targetPlu.StockName}') so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        // Deletions run after the PLU stage, with order endpoints going before categories and
        // stocks. Reordering these stages changes what still exists on the server when each delete
        // is sent.
        var orderEndpointsToDelete = context.OrderEndpoints
            .Where(i => i.State == DeltaState.Deletion)
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem objednávkové zariadenia určené na vymazanie", orderEndpointsToDelete.Count);

        for (int i = 0; i < orderEndpointsToDelete.Count; i++)
        {
            var orderEndpointDelta = orderEndpointsToDelete[i];

            try
            {
                await orderEndpointDelta.ApplyAsync(this.orderEndpointManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie objednávkového zariadenia číslo {i + 1} z {orderEndpointsToDelete.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        var articleCategoriesToDelete = context.ArticleCategories
            .Where(i => i.State == DeltaState.Deletion)
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem tovarové skupiny určené na vymazanie", articleCategoriesToDelete.Count);

        for (int i = 0; i < articleCategoriesToDelete.Count; i++)
        {
            var articleCategoryDelta = articleCategoriesToDelete[i];

            try
            {
                await articleCategoryDelta.ApplyAsync(this.articleCategoryManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Vymazanie tovarovej skupiny číslo {i + 1} z {articleCategoriesToDelete.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        var stocksToDelete = context.Stocks
            .Where(i => i.State == DeltaState.Deletion)
            .ToList();

        progressAdapter.ReportNextStage("Synchronizujem sklady určené na vymazanie", stocksToDelete.Count);

        for (int i = 0; i < stocksToDelete.Count; i++)
        {
            var stockDelta = stocksToDelete[i];

            try
            {
                await stockDelta.ApplyAsync(this.stockManager, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(
                    $"Synchronizovanie skladu číslo {i + 1} z {stocksToDelete.Count} so serverom zlyhalo.",
                    exception);
            }

            progressAdapter.ReportStageProgress(1);
        }

        // The transfer stages are reported even when no transfer is produced, so every successful
        // run reaches all eleven stages.
        progressAdapter.ReportNextStage("Vytváram skladovú príjemku");

        // The current user from the auth manager is passed in. When TryGetIncomeStockTransfer
        // returns false, nothing is sent and the method moves on to the outcome transfer.
        if (context.TryGetIncomeStockTransfer(this.authManager.User, out var incomeStockTransfer))
        {
            try
            {
                await this.stockTransferManager.CreateOrUpdateAsync(incomeStockTransfer, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Vytvorenie skladového príjmu zlyhalo.", exception);
            }
        }

        // Income is created before outcome, so a failure in the income transfer means the outcome
        // transfer is never attempted.
        progressAdapter.ReportNextStage("Vytváram skladovú výdajku");

        if (context.TryGetOutcomeStockTransfer(this.authManager.User, out var outcomeStockTransfer))
        {
            try
            {
                await this.stockTransferManager.CreateOrUpdateAsync(outcomeStockTransfer, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Vytvorenie skladového výdaju zlyhalo.", exception);
            }
        }
    }

    #endregion
}
