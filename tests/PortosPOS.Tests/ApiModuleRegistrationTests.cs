using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Shell.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using Xunit;

namespace PortosPOS.Tests;

public sealed class ApiModuleRegistrationTests : IDisposable
{
    private readonly string directory = Path.Combine(Path.GetTempPath(), "portospos-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The directory may never be created, so it is deleted only if present.
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, recursive: true);
        }
    }

    [Fact]
    public void Api_module_registers_the_signed_out_auth_manager_and_every_data_manager()
    {
        // The file does not exist, so the settings come from defaults.
        using var settings = AppSettings.Load(Path.Combine(directory, "appsettings.json"));
        var container = new UnityContainerExtension();
        // These three are the only registrations made outside the module. Every manager must
        // resolve from them plus what ApiModule registers.
        container.RegisterInstance<IReadOnlyAppSettings>(settings);
        container.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        container.RegisterSingleton<IEventAggregator, EventAggregator>();

        new ApiModule().RegisterTypes(container);
        container.FinalizeExtension();

        var authManager = container.Resolve<IAuthManager>();
        // Before any sign-in the current user is anonymous.
        Assert.False(authManager.User.Identity.IsAuthenticated);
        // Resolving twice gives the same instance, so the whole app shares one auth manager.
        Assert.Same(authManager, container.Resolve<IAuthManager>());

        var managerTypes = new[]
        {
            typeof(IArticleCategoryManager), typeof(ICompanyManager), typeof(ICurrencyManager), typeof(ICustomerManager),
            typeof(IDailySalesReportManager), typeof(IDeviceManager), typeof(IFiscalManager), typeof(IHealthCheckManager),
            typeof(ILicenseManager), typeof(IOrderEndpointManager), typeof(IOrderManager), typeof(IPaymentTypeManager),
            typeof(IPluManager), typeof(IRoleManager), typeof(IStockManager), typeof(IStockTakingManager),
            typeof(ITicketManager), typeof(IUserManager), typeof(IVatManager), typeof(IZoneManager),
        };
        foreach (var managerType in managerTypes)
        {
            Assert.IsAssignableFrom(managerType, container.Resolve(managerType));
        }
    }
}
