using System;
using CyroRex.Portos.Core;
using CyroRex.Portos.POS;
using CyroRex.Portos.Link.Modules.Customers;
using CyroRex.Portos.Link.Modules.Dashboard;
using CyroRex.Portos.Link.Modules.Interactivity;
using CyroRex.Portos.Link.Modules.Plus;
using CyroRex.Portos.Link.Modules.Sale;
using CyroRex.Portos.Link.Modules.SaleStats;
using CyroRex.Portos.Link.Modules.StockItemStats;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using Prism.Modularity;

namespace CyroRex.Portos.Link;

/// <summary>
/// Portos Link (generation 2): the Portos shell program with the Link modules. The first screen is
/// the login view; after sign-in the dashboard opens. The legacy settings are the YAML settings of
/// Portos Link generation 1.
/// </summary>
internal sealed class App : PortosApplication
{
    [STAThread]
    public static void Main()
    {
        new App().Run();
    }

    protected override string Title => "Portos Link";

    // Generation 1 signed in as the device "mPOS Link".
    protected override ApiModuleOptions CreateApiModuleOptions() =>
        new ApiModuleOptions { Environment = Envs.Tool, DefaultDeviceName = "mPOS Link" };

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        // The dashboard comes before the Link modules, which add their items to its registry.
        base.ConfigureModuleCatalog(moduleCatalog);
        moduleCatalog
            .AddModule<SharedModule>()
            .AddModule<LinkInteractivityModule>()
            .AddModule<DashboardModule>()
            .AddModule<CustomersModule>()
            .AddModule<PlusModule>()
            .AddModule<SaleModule>()
            .AddModule<SaleStatsModule>()
            .AddModule<StockItemStatsModule>();
    }
}
