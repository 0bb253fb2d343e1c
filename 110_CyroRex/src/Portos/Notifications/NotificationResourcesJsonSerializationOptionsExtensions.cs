/*
 * Registers default resource type mappings for notification serialization. Each entry ties a model
 * type and its DTO type to a resource name. Most entries convert model to DTO with the DTO's
 * static Create and back with the DTO's ToModel. Customers instead use an AutoMapper-based
 * converter, which is why a mapper is required.
 */
using AutoMapper;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Notifications
{
    public static class NotificationResourcesJsonSerializationOptionsExtensions
    {
        public static void AddDefault(this ICollection<ResourceTypeMapping> self, IMapper mapper)
        {
            // Checked before any Add, so a null mapper adds no mappings at all rather than a
            // partial set.
            if (mapper is null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            // The reverse lambda uses ?. so a null DTO maps to a null model instead of throwing.
            // Create is passed as a method group, so its null handling is its own.
            self.Add(ResourceTypeMapping.Create<Core.Models.ArticleCategory, Core.DTOs.ArticleCategoryDto>("articleCategories", Core.DTOs.ArticleCategoryDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Vat, Core.DTOs.VatDto>("vats", Core.DTOs.VatDto.Create, (model) => model?.ToModel()));
            // Names are not checked for duplicates here. Calling AddDefault twice adds every
            // mapping twice unless the collection itself rejects equal entries.
            self.Add(ResourceTypeMapping.Create<Core.Models.UserProfile, Core.DTOs.UserProfileDto>("users", Core.DTOs.UserProfileDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Ticket, Core.DTOs.TicketDto>("tickets", Core.DTOs.TicketDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.StockTransfer, Core.DTOs.StockTransferDto>("stockTransfers", Core.DTOs.StockTransferDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.StockTransferNumbering, Core.DTOs.StockTransferNumberingDto>("stockTransferNumberings", Core.DTOs.StockTransferNumberingDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.StockTaking, Core.DTOs.StockTakingDto>("stockTakings", Core.DTOs.StockTakingDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Stock, Core.DTOs.StockDto>("stocks", Core.DTOs.StockDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Role, Core.DTOs.RoleDto>("roles", Core.DTOs.RoleDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Zone, Core.DTOs.ZoneDto>("zones", Core.DTOs.ZoneDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Plu, Core.DTOs.PluDto>("plus", Core.DTOs.PluDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Order, Core.DTOs.OrderDto>("orders", Core.DTOs.OrderDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.OrderEndpoint, Core.DTOs.OrderEndpointDto>("orderEndpoints", Core.DTOs.OrderEndpointDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Fiscal, Core.DTOs.FiscalDto>("fiscals", Core.DTOs.FiscalDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Device, Core.DTOs.DeviceDto>("devices", Core.DTOs.DeviceDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.DailySalesReport, Core.DTOs.DailySalesReportDto>("dailySalesReports", Core.DTOs.DailySalesReportDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Currency, Core.DTOs.CurrencyDto>("currencies", Core.DTOs.CurrencyDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.Company, Core.DTOs.CompanyDto>("companies", Core.DTOs.CompanyDto.Create, (model) => model?.ToModel()));
            self.Add(ResourceTypeMapping.Create<Core.Models.PaymentType, Core.DTOs.PaymentTypeDto>("paymentTypes", Core.DTOs.PaymentTypeDto.Create, (model) => model?.ToModel()));
            // Customer conversion is delegated to AutoMapperConverter built on the given mapper,
            // so it depends on that mapper's configuration for these two types.
            self.Add(ResourceTypeMapping.Create<Core.Models.Customer, Core.DTOs.CustomerDto>(
                "customers",
                new AutoMapperConverter<Core.Models.Customer, Core.DTOs.CustomerDto>(mapper)));
        }
    }
}
