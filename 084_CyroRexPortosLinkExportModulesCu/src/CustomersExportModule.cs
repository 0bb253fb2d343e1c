/*
 * Prism module whose Initialize registers customer export settings, repository factory, CSV
 * service, view model and view in the Unity container, each as a single instance per container. It
 * then builds the menu item and adds it to the menu manager. Registration has to come first
 * because the menu item is built from the registered settings.
 */
using System;

using CyroRex.Portos.Link.ExportModules.Customers.Configuration;
using CyroRex.Portos.Link.ExportModules.Customers.Csv.Services;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Customers.ViewModels;
using CyroRex.Portos.Link.ExportModules.Customers.Views;
using CyroRex.Portos.Link.Infrastructure.Services;

using Microsoft.Practices.Unity;

using Prism.Modularity;

namespace CyroRex.Portos.Link.ExportModules.Customers;

public class CustomersExportModule : IModule
{
    private readonly IUnityContainer container;

    public CustomersExportModule(IUnityContainer container)
    {
        this.container = container ?? throw new ArgumentNullException(nameof(container));
    }

    public void Initialize()
    {
        // Settings are registered first because RegisterMenuItem resolves CustomerExportMenuItem,
        // whose constructor needs ICustomerModuleSettings.
        RegisterModuleSettings();
        RegisterServices();
        RegisterMVVM();
        RegisterMenuItem();
    }

    private void RegisterModuleSettings()
    {
        container.RegisterType<ICustomerModuleSettings, CustomerModuleSettings>(new ContainerControlledLifetimeManager());
    }

    private void RegisterServices()
    {
        container.RegisterType<ICustomerRepositoryFactory, CustomerRepositoryFactory>(new ContainerControlledLifetimeManager());
        container.RegisterType<ICustomerCsvService, CustomerCsvService>(new ContainerControlledLifetimeManager());
    }

    private void RegisterMVVM()
    {
        container.RegisterType<ICustomerExportViewModel, CustomerExportViewModel>(new ContainerControlledLifetimeManager());
        // The view is registered as object under its type name, so it can be looked up by the
        // string that CustomerExportMenuItem exposes as TargetViewName.
        container.RegisterType<object, CustomerExportView>(nameof(CustomerExportView), new ContainerControlledLifetimeManager());
    }

    private void RegisterMenuItem()
    {
        // CustomerExportMenuItem itself is not registered, so Unity builds it when resolved and
        // injects the settings instance.
        var menuItem = container.Resolve<CustomerExportMenuItem>();

        var menuManager = container.Resolve<IMenuManager>();
        menuManager.Add(menuItem);
    }
}
