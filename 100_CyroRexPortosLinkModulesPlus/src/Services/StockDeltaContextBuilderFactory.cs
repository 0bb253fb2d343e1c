/*
 * Assembles an IStockDeltaContextBuilder from three inputs: the current server-side stock context,
 * the domestic currency and the Plus module settings. CreateAsync awaits the context load first
 * and then the currency, one after the other, and passes only the currency's label on to
 * StockDeltaContextBuilder. The factory keeps nothing between calls beyond its injected
 * dependencies, so each CreateAsync starts from a fresh load.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal sealed class StockDeltaContextBuilderFactory : IStockDeltaContextBuilderFactory
{
    #region Data

    private readonly IStockContextProvider stockContextProvider;

    private readonly ICurrencyManager currencyManager;

    private readonly IReadOnlyAppSettings appSettings;

    #endregion

    #region Constructors

    public StockDeltaContextBuilderFactory(
        IStockContextProvider stockContextProvider,
        IReadOnlyAppSettings appSettings,
        ICurrencyManager currencyManager)
    {
        this.stockContextProvider = stockContextProvider ?? throw new ArgumentNullException(nameof(stockContextProvider));
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        this.currencyManager = currencyManager ?? throw new ArgumentNullException(nameof(currencyManager));
    }

    #endregion

    #region Public methods

    public async Task<IStockDeltaContextBuilder> CreateAsync(
        IProgress<ProgressUpdate> progress,
        CancellationToken cancellationToken)
    {
        // The progress sink is passed through to the context load only, and the currency and
        // settings steps report nothing.
        IStockContext stockContext = await this.stockContextProvider.GetStockContextAsync(progress, cancellationToken).ConfigureAwait(false);
        Currency domesticCurrency = await this.currencyManager.GetDomesticAsync(cancellationToken).ConfigureAwait(false);
        IPlusModuleSettings moduleSettings = this.appSettings.GetModuleSettings();
        // Any exception from the two awaits propagates unchanged, and no builder is created.
        return new StockDeltaContextBuilder(stockContext, domesticCurrency.Label, moduleSettings);
    }

    #endregion
}
