/*
 * Declares, on one shared NDataQueryFilterMappingBuilderFactory, which properties of each
 * query-filter class map onto which model type and which options each property gets. Each
 * top-level statement opens a chain with Map<TFilter, TModel>() and then adds one .Map(m =>
 * m.Property) per filter property, each followed by its options. Most properties get
 * EnableMultiValue, EnableNData and EnableMultiValueNData. Flag-style properties such as IsActive
 * get only EnableNData. A few properties, such as Search, IsExpired and the Ticket Has* flags, get
 * EnableNData plus SetDefaultOperationName with a name of the form "Model.Property". The method
 * keeps no state of its own; every mapping it makes lands in the factory passed in.
 */
using System;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc.Versioning;
using CyroRex.Portos.API.Controllers;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Core.Models.Queries;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using Serilog;
using Microsoft.IdentityModel.Tokens;
using CyroRex.NData;
using CyroRex.NData.Edm.Mapping;

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        /// <summary>
        /// Works only by side effect on filterBuilder and returns nothing, so the caller has to
        /// keep using this same factory instance for the mappings to matter. A filter property that
        /// is not named in any chain below gets no mapping here, so adding a filter property also
        /// needs a matching .Map line.
        /// </summary>
        private void RegisterNDataFilters(NDataQueryFilterMappingBuilderFactory filterBuilder)
        {
            // ApiKey has two properties: Id takes all three options and IsActive is NData only,
            // following the pattern used for flags throughout the method.
            filterBuilder.Map<ApiKeyQueryFilter, ApiKey>()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsActive).EnableNData();

            // ArticleCategory maps no Id and no flag here, only three properties, each with all
            // three options.
            filterBuilder.Map<ArticleCategoryQueryFilter, ArticleCategory>()
               .Map(m => m.Color).EnableMultiValue().EnableNData().EnableMultiValueNData()
               .Map(m => m.CourseNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
               .Map(m => m.Label).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Company maps 12 properties. Eight (CRN, Id, Name, VatId, TaxId, Type, DiscountRate,
            // DueDays) take all three options, and three flags (IsTaxPayer, IsActive, IsDefault)
            // take only EnableNData. Search is the only one with a default operation name,
            // "Company.Search", and it has no multi-value options.
            filterBuilder.Map<CompanyQueryFilter, Company>()
                .Map(m => m.CRN).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.VatId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.TaxId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsTaxPayer).EnableNData()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.IsDefault).EnableNData()
                .Map(m => m.DiscountRate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DueDays).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Search).EnableNData().SetDefaultOperationName("Company.Search");

            // Currency maps Label with all three options and IsDomestic as an NData-only flag.
            filterBuilder.Map<CurrencyQueryFilter, Currency>()
                .Map(m => m.Label).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsDomestic).EnableNData();

            // Customer has two properties with operation names, IsExpired ("Customer.IsExpired")
            // and Search ("Customer.Search"), and both are NData only. ExpirationDate is a
            // separate property that keeps all three options, so its options stay independent of
            // IsExpired.
            filterBuilder.Map<CustomerQueryFilter, Customer>()
                .Map(m => m.CardId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CreditRate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CRN).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DiscountRate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.IsExpired).EnableNData().SetDefaultOperationName("Customer.IsExpired")
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.VatId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.TaxId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Search).EnableNData().SetDefaultOperationName("Customer.Search")
                .Map(m => m.ExpirationDate).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // DailySalesReport maps IsClosed through the named operation
            // "DailySalesReport.IsClosed". OpenDate and CloseDate are separate properties with all
            // three options.
            filterBuilder.Map<DailySalesReportQueryFilter, DailySalesReport>()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.FiscalName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Number).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.FiscalMemorySerialNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CurrencyLabel).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.OpenDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsClosed).EnableNData().SetDefaultOperationName("DailySalesReport.IsClosed")
                .Map(m => m.CloseDate).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Device maps IsActive as an NData-only flag, plus Name and EnvName with all three
            // options.
            filterBuilder.Map<DeviceQueryFilter, Device>()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.EnvName).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Fiscal maps four properties: IsActive is NData only, and Name, Type and DKP take all
            // three options.
            filterBuilder.Map<FiscalQueryFilter, Fiscal>()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DKP).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // OrderEndpoint uses the same shape as Fiscal, with Address in place of DKP.
            filterBuilder.Map<OrderEndpointQueryFilter, OrderEndpoint>()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Address).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Order maps six properties with all three options and two NData-only flags,
            // IsProcessed and IsProcessable. None of its properties has an operation name.
            filterBuilder.Map<OrderQueryFilter, Order>()
                .Map(m => m.DeviceName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Number).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.TicketId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.TicketName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.UserUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsProcessed).EnableNData()
                .Map(m => m.IsProcessable).EnableNData();

            // PaymentType maps two NData-only flags, IsActive and IsChangeable. Category and
            // Number take all three options.
            filterBuilder.Map<PaymentTypeQueryFilter, PaymentType>()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.IsChangeable).EnableNData()
                .Map(m => m.Category).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Number).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Plu is one of the larger mappings, with 19 properties. Two of them have operation
            // names, Search ("Plu.Search") and IsStockQuantitySufficient
            // ("Plu.IsStockQuantitySufficient"). StockQuantityAmount is a separate property that
            // keeps all three options. The four other flags (IsActive, IsDiscountAllowed,
            // IsPriceFixed, IsSplittable) are NData only.
            filterBuilder.Map<PluQueryFilter, Plu>()
                .Map(m => m.ArticleCategoryLabel).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Code).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Color).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsDiscountAllowed).EnableNData()
                .Map(m => m.IsPriceFixed).EnableNData()
                .Map(m => m.IsSplittable).EnableNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Search).EnableNData().SetDefaultOperationName("Plu.Search")
                .Map(m => m.StockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.StockQuantityAmount).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsStockQuantitySufficient).EnableNData().SetDefaultOperationName("Plu.IsStockQuantitySufficient")
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Unit).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CourseNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.VatCategory).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ReceiptItemPluStockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ReceiptItemPluCode).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Role maps only Name and Label, both with all three options.
            filterBuilder.Map<RoleQueryFilter, Role>()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Label).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Session maps a single property, SessionId, with all three options.
            filterBuilder.Map<SessionQueryFilter, Session>()
                .Map(m => m.SessionId).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Stock maps a single property, Name, with all three options.
            filterBuilder.Map<StockQueryFilter, Stock>()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // StockTaking maps eight properties, all with all three options. It has no flags and
            // no operation names.
            filterBuilder.Map<StockTakingQueryFilter, StockTaking>()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CreatedAt).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CreatedByUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ClosedAt).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ClosedByUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CurrencyLabel).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemPluStockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemPluCode).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // StockTransfer uses both styles. Search and the combined
            // ItemSourceOrDestinationPluStockName and ItemSourceOrDestinationPluCode properties
            // are NData only and have names of the form "StockTransfer.<Property>". The separate
            // ItemSource* and ItemDestination* properties take all three options. When changing
            // one side of that pair, check the other so the two stay in line.
            filterBuilder.Map<StockTransferQueryFilter, StockTransfer>()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Search).EnableNData().SetDefaultOperationName("StockTransfer.Search")
                .Map(m => m.ItemSourceOrDestinationPluStockName).EnableNData().SetDefaultOperationName("StockTransfer.ItemSourceOrDestinationPluStockName")
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemSourceOrDestinationPluCode).EnableNData().SetDefaultOperationName("StockTransfer.ItemSourceOrDestinationPluCode")
                .Map(m => m.PaymentType).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DeliveryType).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.SpecificSymbol).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ConstantSymbol).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.VariableSymbol).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DeliveryDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DocumentDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DocumentNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DueDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ClosedByUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ClosedAt).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CreatedByUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.PartnerCRN).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CompanyCRN).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DiscountRate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CurrencyLabel).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemSourcePluStockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemSourcePluCode).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemDestinationPluStockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemDestinationPluCode).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // StockTransferNumbering maps Id and Type with all three options and IsActive as an
            // NData-only flag.
            filterBuilder.Map<StockTransferNumberingQueryFilter, StockTransferNumbering>()
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Type).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Ticket is the largest mapping, with 29 properties. The first six are NData only and
            // each has a default operation name of the form "Ticket.<Property>". That includes
            // DeviceName, which differs from OriginDeviceName and CloseInfoDeviceName: those two
            // are plain properties with all three options. The other 23 properties all take all
            // three options.
            filterBuilder.Map<TicketQueryFilter, Ticket>()
                .Map(m => m.DeviceName).EnableNData().SetDefaultOperationName("Ticket.DeviceName")
                .Map(m => m.IsClosed).EnableNData().SetDefaultOperationName("Ticket.IsClosed")
                .Map(m => m.HasCustomer).EnableNData().SetDefaultOperationName("Ticket.HasCustomer")
                .Map(m => m.HasNegativeItem).EnableNData().SetDefaultOperationName("Ticket.HasNegativeItem")
                .Map(m => m.HasReturnedItem).EnableNData().SetDefaultOperationName("Ticket.HasReturnedItem")
                .Map(m => m.HasDiscount).EnableNData().SetDefaultOperationName("Ticket.HasDiscount")
                .Map(m => m.Id).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.PurchaseType).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.OriginDeviceName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CurrencyLabel).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DiscountRate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.OpenDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseDate).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseInfoDeviceName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseInfoFiscalName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseInfoNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseInfoDailySalesReportNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CloseInfoFiscalMemorySerialNumber).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.LocationTableName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.LocationZoneName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CustomerCardId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CustomerCRN).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CustomerName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CustomerVatId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.CustomerTaxId).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.EmployeeUserName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemPluStockName).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.ItemPluCode).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // UserProfile maps IsActive as an NData-only flag, plus Name and UserName with all
            // three options.
            filterBuilder.Map<UserProfileQueryFilter, UserProfile>()
                .Map(m => m.IsActive).EnableNData()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.UserName).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Vat maps Category and Rate, both with all three options. Rate is the only
            // numeric-sounding property in this block.
            filterBuilder.Map<VatQueryFilter, Vat>()
                .Map(m => m.Category).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.Rate).EnableMultiValue().EnableNData().EnableMultiValueNData();

            // Zone maps Name and DefaultFiscalName, both with all three options. It is the last
            // mapping, and the method ends once this chain is built.
            filterBuilder.Map<ZoneQueryFilter, Zone>()
                .Map(m => m.Name).EnableMultiValue().EnableNData().EnableMultiValueNData()
                .Map(m => m.DefaultFiscalName).EnableMultiValue().EnableNData().EnableMultiValueNData();
        }
    }
}
