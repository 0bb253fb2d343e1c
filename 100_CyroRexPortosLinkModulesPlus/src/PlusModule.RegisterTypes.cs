using CyroRex.Portos.Link.Modules.Plus.Controllers;
using CyroRex.Portos.Link.Modules.Plus.Dialogs;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
using CyroRex.Portos.Link.Modules.Plus.Navigation;
using CyroRex.Portos.Link.Modules.Plus.Services;
using CyroRex.Portos.Link.Modules.Plus.Services.Csv;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls;
using CyroRex.Portos.Link.Modules.Plus.ViewModels;
using CyroRex.Portos.Link.Modules.Plus.Views;
using Prism.Ioc;

namespace CyroRex.Portos.Link.Modules.Plus;

public sealed partial class PlusModule
{
	public void RegisterTypes( IContainerRegistry containerRegistry )
	{
		// The controller lives as long as the app: it keeps the dashboard item in step with the settings.
		containerRegistry.RegisterSingleton<PlusController>();

		// One service reads the server's stock context and writes the deltas back.
		containerRegistry.RegisterSingleton<StockContextService>();
		// Both interfaces resolve the same singleton, so the provider and the synchronizer share
		// one instance and its state.
		containerRegistry.RegisterSingleton<IStockContextProvider>( container => container.Resolve<StockContextService>() );
		containerRegistry.RegisterSingleton<IStockContextSynchronizer>( container => container.Resolve<StockContextService>() );
		containerRegistry.RegisterSingleton<IStockDeltaContextBuilderFactory, StockDeltaContextBuilderFactory>();

		containerRegistry.RegisterSingleton<CsvStockService>();
		// Interface and class resolve to one shared instance, as with the stock context service.
		containerRegistry.RegisterSingleton<ICsvStockService>( container => container.Resolve<CsvStockService>() );
		containerRegistry.RegisterSingleton<XlsStockService>();
		containerRegistry.RegisterSingleton<IXlsStockService>( container => container.Resolve<XlsStockService>() );

		// Registered transient: every resolve gets a fresh options view model.
		containerRegistry.Register<IDeleteStockOptionsViewModel, DeleteStockOptionsViewModel>();
		containerRegistry.RegisterForNavigation<PlusExportView, PlusExportViewModel>( ViewNames.PlusExportView );
		containerRegistry.RegisterDialog<StockDeltaContextConfirmationDialog, StockDeltaContextConfirmationDialogViewModel>( DialogNames.StockDeltaContextConfirmationDialog );
	}
}
