/*
 * Registers one repository per entity type with the dependency-injection container, each as a
 * singleton built by a factory lambda. Each factory reads the database connection string from the
 * bound ApiSettings options and passes a fixed collection name. Except for the key-value store,
 * each factory also wraps the registered IMapper in a mapping provider for the matching model and
 * DTO pair. The lambdas run lazily, on the first resolution of each interface. A missing
 * ApiSettings or IMapper registration therefore surfaces as an InvalidOperationException from
 * GetRequiredService at that first request, not while this method runs.
 */
using System.Linq;
using AutoMapper;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using CyroRex.Data.MongoDB.Mapping;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Data.MongoDB.Repositories;
using CyroRex.Portos.API.Core;
using CyroRex.Portos.API.Infrastructure.Configuration;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using Swashbuckle.AspNetCore.Swagger;
using CoreModels = CyroRex.mPOS.Core.Models;
using CoreDtos = CyroRex.mPOS.Core.DTOs;
using MongoDtos = CyroRex.mPOS.Data.MongoDB.DTOs;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {

        /// <summary>
        /// Only adds registrations and resolves nothing itself, so it must run while the service
        /// collection is still being configured, before the provider is built. If an interface is
        /// registered again elsewhere, the later registration is the one returned when a single
        /// instance is resolved.
        /// </summary>
        private void RegisterRepositories(IServiceCollection services)
        {
            // Same pattern as every entry below. The connection string is read from
            // IOptions<ApiSettings>.Value once, when the lambda first runs, so later configuration
            // changes never reach an already-built repository. The string literal is the
            // collection name, and changing it points the repository at a different collection.
            // The mapping provider is typed for CoreModels.ArticleCategory and
            // CoreDtos.ArticleCategoryDto and uses the container's shared IMapper.
            services.AddSingleton<IArticleCategoryRepository>((provider) =>
                new ArticleCategoryRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "articleCategories", new DefaultQueryableTypePairMappingProvider<CoreModels.ArticleCategory, CoreDtos.ArticleCategoryDto>(provider.GetRequiredService<IMapper>())));
            // As a singleton, the single CompanyRepository built here serves every request and
            // scope for the lifetime of the container.
            services.AddSingleton<ICompanyRepository>((provider) =>
                new CompanyRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "companies", new DefaultQueryableTypePairMappingProvider<CoreModels.Company, CoreDtos.CompanyDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<ICurrencyRepository>((provider) =>
                new CurrencyRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "currencies", new DefaultQueryableTypePairMappingProvider<CoreModels.Currency, CoreDtos.CurrencyDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<ICustomerRepository>((provider) =>
                new CustomerRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "customers", new DefaultQueryableTypePairMappingProvider<CoreModels.Customer, CoreDtos.CustomerDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IDailySalesReportRepository>((provider) =>
                new DailySalesReportRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "dailySalesReports", new DefaultQueryableTypePairMappingProvider<CoreModels.DailySalesReport, CoreDtos.DailySalesReportDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IDeviceRepository>((provider) =>
                new DeviceRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "devices", new DefaultQueryableTypePairMappingProvider<CoreModels.Device, CoreDtos.DeviceDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IFiscalRepository>((provider) =>
                new FiscalRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "fiscals", new DefaultQueryableTypePairMappingProvider<CoreModels.Fiscal, CoreDtos.FiscalDto>(provider.GetRequiredService<IMapper>())));
            // This entry differs from the others: the key-value store gets only the connection
            // string and collection name, with no mapping provider, so resolving it does not
            // require IMapper. Its collection name is written in a different casing from the rest
            // and is used exactly as given.
            services.AddSingleton<IKeyValueStorageRepository>((provider) =>
                new KeyValueStorageRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "KeyValueStorage"));
            services.AddSingleton<IOrderRepository>((provider) =>
                new OrderRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "orders", new DefaultQueryableTypePairMappingProvider<CoreModels.Order, CoreDtos.OrderDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IPaymentTypeRepository>((provider) =>
                new PaymentTypeRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "paymentTypes", new DefaultQueryableTypePairMappingProvider<CoreModels.PaymentType, CoreDtos.PaymentTypeDto>(provider.GetRequiredService<IMapper>())));
            // The collection name "plus" is the lower-case plural of Plu, following the same
            // naming pattern as the other entries.
            services.AddSingleton<IPluRepository>((provider) =>
                 new PluRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "plus", new DefaultQueryableTypePairMappingProvider<CoreModels.Plu, CoreDtos.PluDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IOrderEndpointRepository>((provider) =>
                new OrderEndpointRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "orderEndpoints", new DefaultQueryableTypePairMappingProvider<CoreModels.OrderEndpoint, CoreDtos.OrderEndpointDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IRoleRepository>((provider) =>
                 new RoleRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "roles", new DefaultQueryableTypePairMappingProvider<CoreModels.Role, CoreDtos.RoleDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IStockRepository>((provider) =>
                new StockRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "stocks", new DefaultQueryableTypePairMappingProvider<CoreModels.Stock, CoreDtos.StockDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IStockTakingRepository>((provider) =>
                new StockTakingRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "stockTakings", new DefaultQueryableTypePairMappingProvider<CoreModels.StockTaking, CoreDtos.StockTakingDto>(provider.GetRequiredService<IMapper>())));
            // Stock transfers and their numberings are registered as two separate repositories,
            // each with its own collection and its own model and DTO pair.
            services.AddSingleton<IStockTransferRepository>((provider) =>
                new StockTransferRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "stockTransfers", new DefaultQueryableTypePairMappingProvider<CoreModels.StockTransfer, CoreDtos.StockTransferDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IStockTransferNumberingRepository>((provider) =>
                new StockTransferNumberingRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "stockTransferNumberings", new DefaultQueryableTypePairMappingProvider<CoreModels.StockTransferNumbering, CoreDtos.StockTransferNumberingDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<IZoneRepository>((provider) =>
                new ZoneRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "zones", new DefaultQueryableTypePairMappingProvider<CoreModels.Zone, CoreDtos.ZoneDto>(provider.GetRequiredService<IMapper>())));
            services.AddSingleton<ITicketRepository>((provider) =>
                new TicketRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "tickets", new DefaultQueryableTypePairMappingProvider<CoreModels.Ticket, CoreDtos.TicketDto>(provider.GetRequiredService<IMapper>())));
            // This is the one entry whose DTO type comes from the MongoDB data layer
            // (MongoDtos.UserDto) rather than from the core DTO namespace. Switching the alias
            // would change which type the mapping provider is built for.
            services.AddSingleton<IUserRepository>((provider) =>
                new UserRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "users", new DefaultQueryableTypePairMappingProvider<CoreModels.User, MongoDtos.UserDto>(provider.GetRequiredService<IMapper>())));
            // The collection name vatCategories does not follow the Vat model and interface names.
            // Renaming the literal to match them would point the repository at a different
            // collection.
            services.AddSingleton<IVatRepository>((provider) =>
                new VatRepository(provider.GetRequiredService<IOptions<ApiSettings>>().Value.Database.ConnectionString, "vatCategories", new DefaultQueryableTypePairMappingProvider<CoreModels.Vat, CoreDtos.VatDto>(provider.GetRequiredService<IMapper>())));
        }

    }
}
