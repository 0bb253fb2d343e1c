using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    /// <summary>
    /// The server's resource mappings: each resource name with its model, the DTO it is sent as and the
    /// conversions between them.
    /// </summary>
    public static class ResourceTypeMappingCollectionExtensions
    {
        /// <summary>
        /// Appends one mapping per resource. Nothing here checks for mappings already present, so
        /// calling it twice on a list adds every entry again. Each string is the name a resource is
        /// mapped under, and changing it changes that name for every user of these mappings.
        /// </summary>
        public static void AddDefault(this ICollection<ResourceTypeMapping> self)
        {
            // The first converter builds the DTO. The second converts back, and the
            // null-conditional call turns a null input into null instead of throwing.
            self.Add(ResourceTypeMapping.Create<ArticleCategory, ArticleCategoryDto>("articleCategories", ArticleCategoryDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Vat, VatDto>("vats", VatDto.Create, (model) => model?.ToModel()));
            // The resource name need not follow the type name: UserProfile is mapped as "users".
            self.Add(ResourceTypeMapping.Create<UserProfile, UserProfileDto>("users", UserProfileDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Ticket, TicketDto>("tickets", TicketDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<StockTransfer, StockTransferDto>("stockTransfers", StockTransferDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<StockTransferNumbering, StockTransferNumberingDto>("stockTransferNumberings", StockTransferNumberingDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<StockTaking, StockTakingDto>("stockTakings", StockTakingDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Stock, StockDto>("stocks", StockDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Role, RoleDto>("roles", RoleDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Zone, ZoneDto>("zones", ZoneDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Plu, PluDto>("plus", PluDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Order, OrderDto>("orders", OrderDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<OrderEndpoint, OrderEndpointDto>("orderEndpoints", OrderEndpointDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Fiscal, FiscalDto>("fiscals", FiscalDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Device, DeviceDto>("devices", DeviceDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<DailySalesReport, DailySalesReportDto>("dailySalesReports", DailySalesReportDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Currency, CurrencyDto>("currencies", CurrencyDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Company, CompanyDto>("companies", CompanyDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<PaymentType, PaymentTypeDto>("paymentTypes", PaymentTypeDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Customer, CustomerDto>("customers", CustomerDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<ApiKey, ApiKeyDto>("apiKeys", ApiKeyDto.Create, (model) => model?.ToModel()));
        }
    }
}
