/*
 * Prism module that builds one API client from the application settings and registers it, along
 * with the API services, in the Unity container. Initialize creates the client first, pointing it
 * at the configured server URL with notifications off and the configured language, and stores that
 * instance. Each service is then registered as a singleton held by the container, and its
 * constructor receives that same client.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.Portos.Link.Modules.API.Services;
using Prism.Modularity;
using CyroRex.mPOS.ApiClient;
using Prism.Events;


namespace CyroRex.Portos.Link.Modules.API {
    public class APIModule : IModule {

        private readonly IUnityContainer container;

        public APIModule(IUnityContainer container) {
            this.container = container;
        }


        public void Initialize() {
            RegisterApiClient();
            RegisterServices();
        }


        private void RegisterApiClient() {
            // IAppSettings must already be registered in the container before this module
            // initializes, or this resolve fails.
            var settings = container.Resolve<IAppSettings>();

            var client = new PortosClient(new PortosClientOptions {
                Api =
                {
                    ServerUrl = settings.ApiUrl
                },
                Notifications =
                {
                    Enabled = false
                }
            });
            client.SetLanguage(settings.Culture);

            container.RegisterInstance(client);
        }


        /// <summary>
        /// With ContainerControlledLifetimeManager, every resolve of an interface returns one
        /// shared instance. State held by a service, such as the signed-in user in the auth
        /// service, is therefore shared by all of its consumers.
        /// </summary>
        private void RegisterServices() {
            container.RegisterType<IArticleCategoryService, ArticleCategoryService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAuthService, AuthService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICurrencyService, CurrencyService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDailySalesReportService, DailySalesReportService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFiscalService, FiscalService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IPluService, PluService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IStockService, StockService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IStockTakingService, StockTakingService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IStockTransferService, StockTransferService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITicketService, TicketService>(new ContainerControlledLifetimeManager());
        }


    }
}
