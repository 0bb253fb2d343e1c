/*
 * Wires the stock item stats export into the Prism/Unity host. Initialize registers the settings,
 * the stats factory, the export service, the view model and the view as container-wide singletons.
 * It then builds the menu item and adds it to the menu manager. The menu item comes last because
 * its constructor needs the settings registration to exist.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.Configuration;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Views;
using CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using System;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats
{
	public class StockItemStatsExportModule : IModule
	{
		private readonly IUnityContainer container;

		public StockItemStatsExportModule(IUnityContainer container)
		{
			this.container = container ?? throw new ArgumentNullException(nameof(container));
		}

		public void Initialize()
		{
			RegisterModuleSettings();
			RegisterServices();
			RegisterMVVM();
			RegisterMenuItem();
		}

		private void RegisterModuleSettings()
		{
			container.RegisterType<IStockItemStatsExportModuleSettings, StockItemStatsExportModuleSettings>(new ContainerControlledLifetimeManager());
		}

		private void RegisterServices()
		{
			container.RegisterType<IStockItemStatsFactory, StockItemStatsFactory>(new ContainerControlledLifetimeManager());
			container.RegisterType<IStockItemStatsExportService, StockItemStatsExportService>(new ContainerControlledLifetimeManager());
		}

		private void RegisterMVVM()
		{
			container.RegisterType<IStockItemStatsExportViewModel, StockItemStatsExportViewModel>(new ContainerControlledLifetimeManager());
			// The registration name equals the menu item's TargetViewName, which is what links the
			// menu entry to this view.
			container.RegisterType<object, StockItemStatsExportView>(nameof(StockItemStatsExportView), new ContainerControlledLifetimeManager());
		}

		private void RegisterMenuItem()
		{
			// Unity builds the concrete class itself and injects the settings singleton registered
			// above.
			var menuItem = container.Resolve<StockItemStatsExportMenuItem>();
			container.Resolve<IMenuManager>().Add(menuItem);
		}
	}
}
