using System;
using System.IO;
using System.Reflection;
using CyroRex.PrismWpfApp.Modules.Serilog.Configuration.Views;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Serilog;
using Serilog.Extensions.Logging;

namespace CyroRex.PrismWpfApp.Modules.Serilog;

/// <summary>
/// Provides the app's <see cref="ILoggerFactory"/>, writing to daily log files in the user's local
/// application data folder. It must come first in the module catalog, as the other modules log
/// through it.
/// </summary>
internal sealed class SerilogModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        var appName = Assembly.GetEntryAssembly()?.GetName().Name ?? "PrismWpfApp";
        var logFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            appName,
            "logs",
            "log-.txt");

        var logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .WriteTo.File(logFilePath, rollingInterval: RollingInterval.Day, retainedFileCountLimit: 31)
            .CreateLogger();

        containerRegistry.RegisterInstance<ILoggerFactory>(new SerilogLoggerFactory(logger, dispose: true));
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
        containerProvider.Resolve<IRegionManager>()
            .RegisterViewWithRegion("AppModuleSettingsRegion", typeof(SerilogModuleSettingsView));
    }
}
