/*
 * Sets up the Prism application on a Unity container. The base Run calls the overridden hooks in
 * turn, so the logger built from the injected factory exists before the module catalog is created.
 * The container then gets the injected path resolver, logger factory and shell registrations, and
 * the shell window is resolved, shown and hooked to application exit. Modules are listed with
 * their dependencies, so Prism initializes configuration and shared services before the export,
 * presentation and UI modules. The service locator and the application's main window are
 * process-wide state set here.
 */
using Microsoft.Practices.Unity;
using Microsoft.Practices.ServiceLocation;
using System.Windows;
using Prism.Logging;
using Prism.Modularity;
using Prism.Unity;
using CyroRex.Portos.Link.ViewModels;
using CyroRex.Portos.Link.Windows;
using CyroRex.Portos.Link.Modules.Configuration;
using Prism.Events;
using CyroRex.Portos.Link.Infrastructure.Events;
using CyroRex.Portos.Link.Configuration;
using CyroRex.Portos.Link.Modules.API;
using MaterialDesignThemes.Wpf;
using Microsoft.Extensions.Logging;
using System;
using CyroRex.Portos.Link.Logging;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.PresentationLogic;
using CyroRex.Portos.Link.Modules.SharedServicesModule;
using CyroRex.Portos.Link.Modules.UIModule;
using CyroRex.Portos.Link.Modules.InteractionModule;


using CyroRex.Portos.Link.ExportModules.Sale;
using CyroRex.Portos.Link.ExportModules.SaleStats;
using CyroRex.Portos.Link.ExportModules.StockItemStats;
using CyroRex.Portos.Link.ExportModules.Customers;
using CyroRex.Portos.Link.ExportModules.Plus;
using CyroRex.Portos.Link.ExportModules.KrosOmega;
using CyroRex.Portos.Link.ExportModules.AnalyticalStats;

namespace CyroRex.Portos.Link
{
	class Bootstrapper : UnityBootstrapper
	{
		readonly ILoggerFactory loggerFactory;
		readonly PathResolver pathResolver;

		public Bootstrapper(PathResolver pathResolver, ILoggerFactory loggerFactory)
		{
			// Both arguments are required and null throws before Run, because CreateLogger and
			// ConfigureContainer use them without further checks.
			this.pathResolver = pathResolver ?? throw new ArgumentNullException(nameof(pathResolver));
			this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
		}

		public override void Run(bool runWithDefaultConfiguration)
		{
			base.Run(runWithDefaultConfiguration);
		}

		protected override ILoggerFacade CreateLogger()
		{
			return new LoggerFacade(loggerFactory.CreateLogger<Bootstrapper>());
		}

		protected override IModuleCatalog CreateModuleCatalog()
		{
			var moduleCatalog = new ModuleCatalog();

			// Configuration, shared services and interaction have no dependencies, while API waits
			// for configuration.
			moduleCatalog.AddModule(nameof(ConfigurationModule), typeof(ConfigurationModule).AssemblyQualifiedName, Array.Empty<string>());
			moduleCatalog.AddModule(nameof(APIModule), typeof(APIModule).AssemblyQualifiedName, new[] { nameof(ConfigurationModule) });
			moduleCatalog.AddModule(nameof(SharedServicesModule), typeof(SharedServicesModule).AssemblyQualifiedName, Array.Empty<string>());
			moduleCatalog.AddModule(nameof(InteractionModule), typeof(InteractionModule).AssemblyQualifiedName, Array.Empty<string>());

			// Every export module gets this same list, so none of them initializes until the
			// configuration, API, shared services and interaction modules have.
			var dependencies = new[] { nameof(ConfigurationModule), nameof(APIModule), nameof(SharedServicesModule), nameof(InteractionModule) };
			
			var exportModulesTypes = new[]
			{
				new { Name = nameof(SaleExportModule), Type = typeof(SaleExportModule) },
				new { Name = nameof(SaleStatsExportModule), Type = typeof(SaleStatsExportModule) },
				new { Name = nameof(StockItemStatsExportModule), Type = typeof(StockItemStatsExportModule) },
				new { Name = nameof(CustomersExportModule), Type = typeof(CustomersExportModule) },
				new { Name = nameof(PlusExportModule), Type = typeof(PlusExportModule) },
				new { Name = nameof(KrosOmegaExportModule), Type = typeof(KrosOmegaExportModule) },
				new { Name = nameof(AnalyticalStatsModule), Type = typeof(AnalyticalStatsModule) },
			};

			foreach(var exportModuleType in exportModulesTypes)
			{
				moduleCatalog.AddModule(exportModuleType.Name, exportModuleType.Type.AssemblyQualifiedName, dependencies);
			}
			
			// Presentation logic and UI do not depend on the export modules, so their order
			// relative to those is left to Prism. UI always follows presentation logic.
			moduleCatalog.AddModule(nameof(PresentationLogicModule), typeof(PresentationLogicModule).AssemblyQualifiedName, new[] { nameof(SharedServicesModule), nameof(InteractionModule) });
			moduleCatalog.AddModule(nameof(UIModule), typeof(UIModule).AssemblyQualifiedName, new[] { nameof(PresentationLogicModule), nameof(InteractionModule) });
			return moduleCatalog;
		}

		protected override void ConfigureModuleCatalog()
		{
			base.ConfigureModuleCatalog();
		}

		protected override void ConfigureContainer()
		{
			base.ConfigureContainer();

			// Container-controlled lifetime makes every resolve return the same logger factory and
			// path resolver that were passed to the constructor.
			Container.RegisterInstance(loggerFactory, new ContainerControlledLifetimeManager());
			Container.RegisterInstance<IPathResolver>(pathResolver, new ContainerControlledLifetimeManager());
			// Unity's RegisterInstance defaults to a container-controlled lifetime, so
			// ShellViewModel and anything else resolving ISnackbarMessageQueue share this one
			// queue.
			Container.RegisterInstance<ISnackbarMessageQueue>(new SnackbarMessageQueue());

			Container.RegisterType<IShellViewModel, ShellViewModel>(new ContainerControlledLifetimeManager());
			// IShell must stay mapped to the concrete Shell: CreateShell casts the resolved object
			// to Shell, and InitializeShell casts it to Window.
			Container.RegisterType<IShell, Shell>(new ContainerControlledLifetimeManager());
		}

		protected override void ConfigureServiceLocator()
		{
			var serviceLocator = new UnityServiceLocator(Container);
			// Replaces the base setup, and the lambda returns the same locator wrapping this
			// container on every call.
			ServiceLocator.SetLocatorProvider(() => serviceLocator);
		}

		protected override DependencyObject CreateShell()
		{
			return (Shell)Container.Resolve<IShell>();
		}

		protected override void InitializeShell()
		{
			base.InitializeShell();

			Application.Current.MainWindow = (Window)Shell;
			Application.Current.MainWindow.Show();

			// The event aggregator is resolved only when Exit fires, and ApplicationShutdownEvent
			// goes to whichever subscribers exist at that moment.
			Application.Current.Exit += (sender, args) =>
			{
				Container.Resolve<IEventAggregator>()
					.GetEvent<ApplicationShutdownEvent>()
					.Publish();
			};
		}

		protected override void InitializeModules()
		{
			base.InitializeModules();
		}
	}
}
