using System;
using CyroRex.Portos.Core;
using CyroRex.Portos.POS.Modules.Help;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using Prism.Modularity;

namespace CyroRex.Portos.POS;

/// <summary>
/// Portos POS: the Portos shell program with the help module. The first screen is the login view.
/// </summary>
internal sealed class App : PortosApplication
{
    [STAThread]
    public static void Main()
    {
        new App().Run();
    }

    protected override string Title => "Portos POS";

    protected override ApiModuleOptions CreateApiModuleOptions() => new ApiModuleOptions { Environment = Envs.CashRegister };

    protected override void ConfigureModuleOptions(IAppSettings appSettings)
    {
        // The help address is the "Help:HelpUrl" setting; without it the help entry opens this machine's address.
        HelpModule.Options = appSettings.GetSectionSettings<HelpModuleOptions>("Help");
        if (string.IsNullOrWhiteSpace(HelpModule.Options.HelpUrl))
        {
            HelpModule.Options.HelpUrl = "http://localhost/";
        }
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        base.ConfigureModuleCatalog(moduleCatalog);
        moduleCatalog.AddModule<HelpModule>();
    }
}
