/*
 * Registers the AutoMapper maps that convert domain models to and from their DTO and storage DTO
 * types, all through one static method that receives the configuration expression. Global
 * conventions come first. They choose which properties are mapped, skip destination properties
 * that have no setter, turn single-argument construction lambdas into in-memory-only constructors,
 * and mark member maps of non-System types for explicit expansion in queryable projections. The
 * rest of the method registers type pairs in both directions: most build the DTO with the DTO
 * type's static Create method and rebuild the model with the DTO's ToModel extension. Wrapper
 * collection types map to and from List<T> of the item DTO, and a null source gives null. A few
 * pairs use ConvertUsing, add explicit member maps, or throw from their factory.
 */
using Autofac;
using AutoMapper;
using AutoMapper.Internal;
using System.Reflection;
using System.Linq.Expressions;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.IdentityModel.Tokens;
using CyroRex.Data.MongoDB;
using CyroRex.Math;
using Currency = CyroRex.mPOS.Core.Models.Currency;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Data.MongoDB;
using CyroRex.Portos.API.Filters;
using Serilog;
using Swashbuckle.AspNetCore.Swagger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using CyroRex.EventAggregator;
using CyroRex.Data;
namespace CyroRex.Portos.API
{
    public partial class Startup
    {
        /// <summary>
        /// Only registers conventions and maps on the expression; nothing is converted until a
        /// mapper is built from the finished configuration. The ForAllMaps and ForAllPropertyMaps
        /// conventions run over every type map of the configuration. A pair added anywhere in this
        /// method therefore gets the same property filter, setter-less ignores, constructor rewrite
        /// and explicit-expansion rule without any extra setup.
        /// </summary>
        private static void CreateMappings(IMapperConfigurationExpression cfg)
        {
            // With implicit maps switched off, mapping any pair not registered below throws at run
            // time instead of being guessed, so every new model or DTO needs its own CreateMap
            // line in each direction it is used.
            // Indexers and read-only members are not mapped after construction (AutoMapper 8 left them out; later
            // versions map them and refuse the read-only collections of the models).
            cfg.ShouldMapProperty = p => p.GetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0;
            // Only destination properties with no set accessor at all are ignored. A property
            // declared { get; } is skipped. A property declared { get; private set; } still has a
            // SetMethod, so it is still filled by name from the source after the object has been
            // constructed.
            cfg.Internal().ForAllPropertyMaps(map => map.DestinationMember is PropertyInfo { SetMethod: null }, (map, options) => options.Ignore());
            // The factories construct in memory only, as AutoMapper 8's ConstructUsing did; queries are projected by members.
            cfg.Internal().ForAllMaps((typeMap, map) => { if (typeMap.CustomCtorFunction is { Parameters.Count: 1 } ctor) typeMap.CustomCtorFunction = Expression.Lambda(ctor.Body, ctor.Parameters[0], Expression.Parameter(typeof(ResolutionContext))); });
            // Nullable wrappers are unwrapped first, so int? is judged as int. Primitives, enums
            // and types in the System namespace itself, such as string, decimal, DateTime and
            // Guid, stay expanded. Everything else, including every DTO type and List<T> from
            // System.Collections.Generic, is marked explicit, and ProjectTo leaves it unset unless
            // the caller names it among the members to expand. Ordinary in-memory Map calls are
            // not affected by explicit expansion.
            cfg.Internal().ForAllPropertyMaps(map => (Nullable.GetUnderlyingType(map.DestinationType) ?? map.DestinationType) is { IsPrimitive: false, IsEnum: false } t && t.Namespace != "System", (map, options) => options.ExplicitExpansion());

            //base types
            cfg.CreateMap<DateTime, DateTimeOffset>().ConstructUsing(x => new DateTimeOffset(x));
            // UtcDateTime keeps the instant but drops the offset: 10:00 at +02:00 becomes 08:00
            // with DateTimeKind.Utc. When that value goes back through the map above, the
            // DateTimeOffset constructor sees a Utc kind and produces 08:00 +00:00, not the
            // original +02:00.
            cfg.CreateMap<DateTimeOffset, DateTime>().ConstructUsing(x => x.UtcDateTime);
            // The factory only creates the destination object. AutoMapper then still fills each
            // destination property that has a setter, by name from the source. A value the factory
            // set can therefore be overwritten by a source property of the same name.
            cfg.CreateMap<Money, MoneyDto>().ConstructUsing(MoneyDto.Create);
            // Money is rebuilt from only the DTO's Amount and CurrencyLabel. Any other DTO member
            // reaches the model only through a settable model property of the same name.
            cfg.CreateMap<MoneyDto, Money>().ConstructUsing(x => new Money(x.Amount, x.CurrencyLabel));
            cfg.CreateMap<Quantity, QuantityDto>().ConstructUsing(QuantityDto.Create);
            // Quantity is rebuilt in the same way, from only the DTO's Amount and Unit.
            cfg.CreateMap<QuantityDto, Quantity>().ConstructUsing(x => new Quantity(x.Amount, x.Unit));

            cfg.CreateMap<Address, AddressDto>().ConstructUsing(AddressDto.Create);
            // Maps that produce a model delegate to the DTO's ToModel extension, so the rules for
            // rebuilding a model live there rather than in this configuration. A one-parameter
            // lambda like this one is rewritten by the constructor convention above and runs only
            // in memory.
            cfg.CreateMap<AddressDto, Address>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<BankAccount, BankAccountDto>().ConstructUsing(BankAccountDto.Create);
            cfg.CreateMap<BankAccountDto, BankAccount>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<mPOS.Core.Models.Contact, ContactDto>().ConstructUsing(ContactDto.Create);
            cfg.CreateMap<ContactDto, mPOS.Core.Models.Contact>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<ArticleCategory, ArticleCategoryDto>().ConstructUsing(ArticleCategoryDto.Create);
            cfg.CreateMap<ArticleCategoryDto, ArticleCategory>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<CashTransfer, CashTransferDto>().ConstructUsing(CashTransferDto.Create);
            cfg.CreateMap<CashTransferDto, CashTransfer>().ConstructUsing(x => x.ToModel());
            // The discarded second parameter selects the overload that also receives the
            // resolution context, so this factory runs in memory only. Each item is converted by
            // calling CashTransferDto.Create directly, not through the item map above. The ?.
            // makes a null wrapper produce a null list instead of throwing.
            cfg.CreateMap<CashTransfers, List<CashTransferDto>>().ConstructUsing((x, _) => x?.Select(CashTransferDto.Create).ToList());
            // The reverse direction hands the whole list to the ToCashTransfers extension. A null
            // list gives null. The same pair of collection maps repeats for each wrapper type
            // below.
            cfg.CreateMap<List<CashTransferDto>, CashTransfers>().ConstructUsing((x, _) => x?.ToCashTransfers());

            cfg.CreateMap<CompanyAddress, CompanyAddressDto>().ConstructUsing(CompanyAddressDto.Create);
            cfg.CreateMap<CompanyAddressDto, CompanyAddress>().ConstructUsing(x => x.ToModel());
            cfg.CreateMap<CompanyAddresses, List<CompanyAddressDto>>().ConstructUsing((x, _) => x?.Select(CompanyAddressDto.Create).ToList());
            cfg.CreateMap<List<CompanyAddressDto>, CompanyAddresses>().ConstructUsing((x, _) => x?.ToCompanyAddresses());

            cfg.CreateMap<CompanyContact, CompanyContactDto>().ConstructUsing(CompanyContactDto.Create);
            cfg.CreateMap<CompanyContactDto, CompanyContact>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<CompanyBankAccount, CompanyBankAccountDto>().ConstructUsing(CompanyBankAccountDto.Create);
            cfg.CreateMap<CompanyBankAccountDto, CompanyBankAccount>().ConstructUsing(x => x.ToModel());
            cfg.CreateMap<CompanyBankAccounts, List<CompanyBankAccountDto>>().ConstructUsing((x, _) => x?.Select(CompanyBankAccountDto.Create).ToList());
            cfg.CreateMap<List<CompanyBankAccountDto>, CompanyBankAccounts>().ConstructUsing((x, _) => x?.ToCompanyBankAccounts());

            cfg.CreateMap<CompanyContacts, List<CompanyContactDto>>().ConstructUsing((x, _) => x?.Select(CompanyContactDto.Create).ToList());
            cfg.CreateMap<List<CompanyContactDto>, CompanyContacts>().ConstructUsing((x, _) => x?.ToCompanyContacts());

            cfg.CreateMap<Company, CompanyDto>().ConstructUsing(CompanyDto.Create);
            cfg.CreateMap<CompanyDto, Company>().ConstructUsing(x => x.ToModel());

            // Besides the factory, X and Y are copied by explicit member maps from the same-named
            // source members. The reverse map below lists the same two members.
            cfg.CreateMap<Coordinates, CoordinatesDto>().ConstructUsing(CoordinatesDto.Create)
                .ForMember(x => x.X, o => o.MapFrom(y => y.X))
                .ForMember(x => x.Y, o => o.MapFrom(y => y.Y));
            cfg.CreateMap<CoordinatesDto, Coordinates>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.X, o => o.MapFrom(y => y.X))
                .ForMember(x => x.Y, o => o.MapFrom(y => y.Y));

            cfg.CreateMap<Currency, CurrencyDto>().ConstructUsing(CurrencyDto.Create);
            cfg.CreateMap<CurrencyDto, Currency>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Customer, CustomerDto>().ConstructUsing(CustomerDto.Create);
            cfg.CreateMap<CustomerDto, Customer>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<CustomerInfo, CustomerInfoDto>().ConstructUsing(CustomerInfoDto.Create);
            cfg.CreateMap<CustomerInfoDto, CustomerInfo>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<DailySalesReport, DailySalesReportDto>().ConstructUsing(DailySalesReportDto.Create);
            cfg.CreateMap<DailySalesReportDto, DailySalesReport>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<DailySalesReportFiscalInfo, DailySalesReportFiscalInfoDto>().ConstructUsing(DailySalesReportFiscalInfoDto.Create);
            cfg.CreateMap<DailySalesReportFiscalInfoDto, DailySalesReportFiscalInfo>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Device, DeviceDto>().ConstructUsing(DeviceDto.Create);
            cfg.CreateMap<DeviceDto, Device>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Fiscal, FiscalDto>().ConstructUsing(FiscalDto.Create);
            cfg.CreateMap<FiscalDto, Fiscal>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<OrderEndpoint, OrderEndpointDto>().ConstructUsing(OrderEndpointDto.Create);
            cfg.CreateMap<OrderEndpointDto, OrderEndpoint>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Order, OrderDto>().ConstructUsing(OrderDto.Create);
            cfg.CreateMap<OrderDto, Order>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<OrderItem, OrderItemDto>().ConstructUsing(OrderItemDto.Create);
            cfg.CreateMap<OrderItemDto, OrderItem>().ConstructUsing(x => x.ToModel());
            cfg.CreateMap<OrderItems, List<OrderItemDto>>().ConstructUsing((x, _) => x?.Select(OrderItemDto.Create).ToList());
            cfg.CreateMap<List<OrderItemDto>, OrderItems>().ConstructUsing((x, _) => x?.ToOrderItems());

            cfg.CreateMap<OrderItemEndpoint, OrderItemEndpointDto>().ConstructUsing(OrderItemEndpointDto.Create);
            cfg.CreateMap<OrderItemEndpointDto, OrderItemEndpoint>().ConstructUsing(x => x.ToModel());
            cfg.CreateMap<OrderItemEndpoints, List<OrderItemEndpointDto>>().ConstructUsing((x, _) => x?.Select(OrderItemEndpointDto.Create).ToList());
            cfg.CreateMap<List<OrderItemEndpointDto>, OrderItemEndpoints>().ConstructUsing((x, _) => x?.ToOrderItemEndpoints());

            cfg.CreateMap<OrderItemEndpointStatusChange, OrderItemEndpointStatusChangeDto>().ConstructUsing(OrderItemEndpointStatusChangeDto.Create)
                .ForMember(x => x.Status, o => o.MapFrom(y => y.Status))
                .ForMember(x => x.Date, o => o.MapFrom(y => y.Date));
            cfg.CreateMap<OrderItemEndpointStatusChangeDto, OrderItemEndpointStatusChange>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Status, o => o.MapFrom(y => y.Status))
                .ForMember(x => x.Date, o => o.MapFrom(y => y.Date));
            // The items are built by calling the DTO's Create method directly. The explicit Status
            // and Date member maps above therefore do not run for entries in this list, only for
            // single items mapped on their own.
            cfg.CreateMap<OrderItemEndpointStatusChanges, List<OrderItemEndpointStatusChangeDto>>().ConstructUsing((x, _) => x?.Select(OrderItemEndpointStatusChangeDto.Create).ToList());
            cfg.CreateMap<List<OrderItemEndpointStatusChangeDto>, OrderItemEndpointStatusChanges>().ConstructUsing((x, _) => x?.ToOrderItemEndpointStatusChanges());

            // Four members are copied explicitly after the factory in each direction. Under the
            // explicit-expansion rule, any of them whose type lies outside the System namespace is
            // filled by ProjectTo only when the caller asks for it.
            cfg.CreateMap<OrderItemPlu, OrderItemPluDto>().ConstructUsing(OrderItemPluDto.Create)
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.Code, o => o.MapFrom(y => y.Code))
                .ForMember(x => x.StockName, o => o.MapFrom(y => y.StockName))
                .ForMember(x => x.CourseNumber, o => o.MapFrom(y => y.CourseNumber));
            cfg.CreateMap<OrderItemPluDto, OrderItemPlu>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.Code, o => o.MapFrom(y => y.Code))
                .ForMember(x => x.StockName, o => o.MapFrom(y => y.StockName))
                .ForMember(x => x.CourseNumber, o => o.MapFrom(y => y.CourseNumber));

            // Customer and Location are taken from the source after construction. If their types
            // are DTO or model classes, they go through their own registered maps.
            cfg.CreateMap<OrderTicketInfo, OrderTicketInfoDto>().ConstructUsing(OrderTicketInfoDto.Create)
                .ForMember(x => x.Customer, o => o.MapFrom(y => y.Customer))
                .ForMember(x => x.Id, o => o.MapFrom(y => y.Id))
                .ForMember(x => x.Location, o => o.MapFrom(y => y.Location))
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.PurchaseType, o => o.MapFrom(y => y.PurchaseType));
            cfg.CreateMap<OrderTicketInfoDto, OrderTicketInfo>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Customer, o => o.MapFrom(y => y.Customer))
                .ForMember(x => x.Id, o => o.MapFrom(y => y.Id))
                .ForMember(x => x.Location, o => o.MapFrom(y => y.Location))
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.PurchaseType, o => o.MapFrom(y => y.PurchaseType));

            cfg.CreateMap<MeasureQuantity, MeasureQuantityDto>().ConstructUsing(MeasureQuantityDto.Create);
            cfg.CreateMap<MeasureQuantityDto, MeasureQuantity>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<PaymentType, PaymentTypeDto>().ConstructUsing(PaymentTypeDto.Create);
            cfg.CreateMap<PaymentTypeDto, PaymentType>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Plu, PluDto>().ConstructUsing(PluDto.Create);
            cfg.CreateMap<PluDto, Plu>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<PluPackaging, PluPackagingDto>().ConstructUsing(PluPackagingDto.Create);
            cfg.CreateMap<PluPackagingDto, PluPackaging>().ConstructUsing(x => x.ToModel());

            // ConvertUsing replaces the whole mapping, so unlike ConstructUsing no member of the
            // result is filled afterwards, and the lambda is not touched by the constructor
            // rewrite. A null source returns null.
            cfg.CreateMap<PluPurchaseType, PluPurchaseTypeDto>().ConvertUsing(x => x != null ? PluPurchaseTypeDto.Create(x) : null);
            // This converter receives the resolution context, so it can only run in memory. The
            // single-argument converter above is an expression, which ProjectTo can use.
            cfg.CreateMap<PluPurchaseTypeDto, PluPurchaseType>().ConvertUsing((x, _) => x?.ToModel());
            cfg.CreateMap<PluPurchaseTypes, List<PluPurchaseTypeDto>>().ConvertUsing((x, _) => x?.Select(y => PluPurchaseTypeDto.Create(y)).ToList());
            // A null list gives null. Otherwise each item is converted with its own ToModel, and
            // the results are passed together to the PluPurchaseTypes constructor.
            cfg.CreateMap<List<PluPurchaseTypeDto>, PluPurchaseTypes>().ConvertUsing(x => x != null ? new PluPurchaseTypes(x.Select(i => i.ToModel())) : null);

            // Code and StockName are copied explicitly after construction in both directions.
            cfg.CreateMap<PluId, PluIdDto>().ConstructUsing(PluIdDto.Create)
                .ForMember(x => x.Code, o => o.MapFrom(y => y.Code))
                .ForMember(x => x.StockName, o => o.MapFrom(y => y.StockName));
            cfg.CreateMap<PluIdDto, PluId>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Code, o => o.MapFrom(y => y.Code))
                .ForMember(x => x.StockName, o => o.MapFrom(y => y.StockName));

            // PluId is taken from the source after the factory runs. It goes through the PluId map
            // just above.
            cfg.CreateMap<PluReceiptItem, PluReceiptItemDto>().ConstructUsing(PluReceiptItemDto.Create)
                .ForMember(x => x.PluId, o => o.MapFrom(y => y.PluId));
            cfg.CreateMap<PluReceiptItemDto, PluReceiptItem>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.PluId, o => o.MapFrom(y => y.PluId));
            // As with the other wrappers, the receipt's items are built by calling
            // PluReceiptItemDto.Create directly, and a null receipt gives a null list.
            cfg.CreateMap<PluReceipt, List<PluReceiptItemDto>>().ConstructUsing((x, _) => x?.Select(PluReceiptItemDto.Create).ToList());
            cfg.CreateMap<List<PluReceiptItemDto>, PluReceipt>().ConstructUsing((x, _) => x?.ToPluReceipt());

            cfg.CreateMap<PluReceiptItem, PluReceiptItemDto>().ConstructUsing(PluReceiptItemDto.Create);
            cfg.CreateMap<PluReceiptItemDto, PluReceiptItem>().ConstructUsing((x, _) => x?.ToModel());

            // Date and RetailPrice are copied after construction. If the model and DTO date types
            // differ between DateTime and DateTimeOffset, the base-type maps at the top of this
            // method do the conversion.
            cfg.CreateMap<PluPriceHistoryItem, PluPriceHistoryItemDto>().ConstructUsing(PluPriceHistoryItemDto.Create)
                .ForMember(x => x.Date, o => o.MapFrom(y => y.Date))
                .ForMember(x => x.RetailPrice, o => o.MapFrom(y => y.RetailPrice));
            cfg.CreateMap<PluPriceHistoryItemDto, PluPriceHistoryItem>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Date, o => o.MapFrom(y => y.Date))
                .ForMember(x => x.RetailPrice, o => o.MapFrom(y => y.RetailPrice));
            // Builds each history entry with the DTO's Create method, skipping the item map above.
            // The reverse direction passes the whole list to ToPluPriceHistory.
            cfg.CreateMap<PluPriceHistory, List<PluPriceHistoryItemDto>>().ConstructUsing((x, _) => x?.Select(PluPriceHistoryItemDto.Create).ToList());
            cfg.CreateMap<List<PluPriceHistoryItemDto>, PluPriceHistory>().ConstructUsing((x, _) => x?.ToPluPriceHistory());

            cfg.CreateMap<Role, RoleDto>().ConstructUsing(RoleDto.Create);
            cfg.CreateMap<RoleDto, Role>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Stock, StockDto>().ConstructUsing(StockDto.Create);
            cfg.CreateMap<StockDto, Stock>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<StockTaking, StockTakingDto>().ConstructUsing(StockTakingDto.Create);
            cfg.CreateMap<StockTakingDto, StockTaking>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<StockTakingItem, StockTakingItemDto>().ConstructUsing(StockTakingItemDto.Create);
            cfg.CreateMap<StockTakingItemDto, StockTakingItem>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<StockTakingItemPlu, StockTakingItemPluDto>().ConstructUsing(StockTakingItemPluDto.Create);
            cfg.CreateMap<StockTakingItemPluDto, StockTakingItemPlu>().ConstructUsing(x => x.ToModel());

            // Stock-taking items follow the same wrapper pattern: a null source gives null, and
            // items are built with Create or rebuilt through the ToStockTakingItems extension.
            cfg.CreateMap<StockTakingItems, List<StockTakingItemDto>>().ConstructUsing((x, _) => x?.Select(StockTakingItemDto.Create).ToList());
            cfg.CreateMap<List<StockTakingItemDto>, StockTakingItems>().ConstructUsing((x, _) => x?.ToStockTakingItems());

            cfg.CreateMap<StockTransferNumbering, StockTransferNumberingDto>().ConstructUsing(StockTransferNumberingDto.Create);
            cfg.CreateMap<StockTransferNumberingDto, StockTransferNumbering>().ConstructUsing(x => x.ToModel());

            // CreatedAt, Period and CurrentNumber are filled after the factory in both directions,
            // so those three members end up with the source's values.
            cfg.CreateMap<StockTransferNumberingInterval, StockTransferNumberingIntervalDto>()
                .ConstructUsing(StockTransferNumberingIntervalDto.Create)
                .ForMember(x => x.CreatedAt, o => o.MapFrom(y => y.CreatedAt))
                .ForMember(x => x.Period, o => o.MapFrom(y => y.Period))
                .ForMember(x => x.CurrentNumber, o => o.MapFrom(y => y.CurrentNumber));
            cfg.CreateMap<StockTransferNumberingIntervalDto, StockTransferNumberingInterval>()
                .ConstructUsing(x => x.ToModel())
                .ForMember(x => x.CreatedAt, o => o.MapFrom(y => y.CreatedAt))
                .ForMember(x => x.Period, o => o.MapFrom(y => y.Period))
                .ForMember(x => x.CurrentNumber, o => o.MapFrom(y => y.CurrentNumber));

            // Amount and Unit are copied explicitly in both directions after the factory.
            cfg.CreateMap<StockTransferNumberingIntervalPeriod, StockTransferNumberingIntervalPeriodDto>()
                .ConstructUsing(StockTransferNumberingIntervalPeriodDto.Create)
                .ForMember(x => x.Amount, o => o.MapFrom(y => y.Amount))
                .ForMember(x => x.Unit, o => o.MapFrom(y => y.Unit));
            cfg.CreateMap<StockTransferNumberingIntervalPeriodDto, StockTransferNumberingIntervalPeriod>()
                .ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Amount, o => o.MapFrom(y => y.Amount))
                .ForMember(x => x.Unit, o => o.MapFrom(y => y.Unit));

            cfg.CreateMap<StockTransferCompanyInfo, StockTransferCompanyInfoDto>().ConstructUsing(StockTransferCompanyInfoDto.Create);
            cfg.CreateMap<StockTransferCompanyInfoDto, StockTransferCompanyInfo>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<StockTransfer, StockTransferDto>().ConstructUsing(StockTransferDto.Create);
            cfg.CreateMap<StockTransferDto, StockTransfer>().ConstructUsing(x => x.ToModel());

            // Only the wrapper-to-list direction and its reverse are registered for transfer
            // items. Each item is built with StockTransferItemDto.Create inside the factory, so no
            // item-level type map is needed here.
            cfg.CreateMap<StockTransferItems, List<StockTransferItemDto>>().ConstructUsing((x, _) => x?.Select(StockTransferItemDto.Create).ToList());
            cfg.CreateMap<List<StockTransferItemDto>, StockTransferItems>().ConstructUsing((x, _) => x?.ToStockTransferItems());

            // Payments use the same pattern: Create for each item, and the ToStockTransferPayments
            // extension for the reverse direction.
            cfg.CreateMap<StockTransferPayments, List<StockTransferPaymentDto>>().ConstructUsing((x, _) => x?.Select(StockTransferPaymentDto.Create).ToList());
            cfg.CreateMap<List<StockTransferPaymentDto>, StockTransferPayments>().ConstructUsing((x, _) => x?.ToStockTransferPayments());

            cfg.CreateMap<TicketCloseInfo, TicketCloseInfoDto>().ConstructUsing(TicketCloseInfoDto.Create)
                .ReverseMap();
            cfg.CreateMap<TicketCloseInfoDto, TicketCloseInfo>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.CloseDate, o => o.MapFrom(y => y.CloseDate))
                .ForMember(x => x.DailySalesReportNumber, o => o.MapFrom(y => y.DailySalesReportNumber))
                .ForMember(x => x.Number, o => o.MapFrom(y => y.Number))
                .ForMember(x => x.FiscalMemorySerialNumber, o => o.MapFrom(y => y.FiscalMemorySerialNumber))
                .ForMember(x => x.FiscalName, o => o.MapFrom(y => y.FiscalName))
                .ForMember(x => x.DeviceName, o => o.MapFrom(y => y.DeviceName));

            cfg.CreateMap<TicketItem, TicketItemDto>().ConstructUsing(TicketItemDto.Create);
            cfg.CreateMap<TicketItemDto, TicketItem>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<TicketItemPlu, TicketItemPluDto>().ConstructUsing(TicketItemPluDto.Create);
            cfg.CreateMap<TicketItemPluDto, TicketItemPlu>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<TicketItems, List<TicketItemDto>>().ConstructUsing((x, _) => x?.Select(TicketItemDto.Create).ToList());
            cfg.CreateMap<List<TicketItemDto>, TicketItems>().ConstructUsing((x, _) => x?.ToTicketItems());

            // Amount and PaymentType are copied after construction. PaymentType goes through
            // whatever map matches its declared types.
            cfg.CreateMap<TicketPayment, TicketPaymentDto>().ConstructUsing(TicketPaymentDto.Create)
                .ForMember(x => x.Amount, o => o.MapFrom(y => y.Amount))
                .ForMember(x => x.PaymentType, o => o.MapFrom(y => y.PaymentType));
            cfg.CreateMap<TicketPaymentDto, TicketPayment>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Amount, o => o.MapFrom(y => y.Amount))
                .ForMember(x => x.PaymentType, o => o.MapFrom(y => y.PaymentType));

            // Number, Description and IsChangeable are copied explicitly in both directions after
            // the factory.
            cfg.CreateMap<TicketPaymentTypeInfo, TicketPaymentTypeInfoDto>().ConstructUsing(TicketPaymentTypeInfoDto.Create)
                .ForMember(x => x.Number, o => o.MapFrom(y => y.Number))
                .ForMember(x => x.Description, o => o.MapFrom(y => y.Description))
                .ForMember(x => x.IsChangeable, o => o.MapFrom(y => y.IsChangeable));
            cfg.CreateMap<TicketPaymentTypeInfoDto, TicketPaymentTypeInfo>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Number, o => o.MapFrom(y => y.Number))
                .ForMember(x => x.Description, o => o.MapFrom(y => y.Description))
                .ForMember(x => x.IsChangeable, o => o.MapFrom(y => y.IsChangeable));

            // As with the other wrappers, ticket payments are built item by item with Create, so
            // the explicit member maps of the single payment map do not apply to list entries.
            cfg.CreateMap<TicketPayments, List<TicketPaymentDto>>().ConstructUsing((x, _) => x?.Select(TicketPaymentDto.Create).ToList());
            cfg.CreateMap<List<TicketPaymentDto>, TicketPayments>().ConstructUsing((x, _) => x?.ToTicketPayments());

            // TableName and ZoneName are copied explicitly after construction in both directions.
            cfg.CreateMap<TicketLocation, TicketLocationDto>().ConstructUsing(TicketLocationDto.Create)
                .ForMember(x => x.TableName, o => o.MapFrom(y => y.TableName))
                .ForMember(x => x.ZoneName, o => o.MapFrom(y => y.ZoneName));
            cfg.CreateMap<TicketLocationDto, TicketLocation>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.TableName, o => o.MapFrom(y => y.TableName))
                .ForMember(x => x.ZoneName, o => o.MapFrom(y => y.ZoneName));

            cfg.CreateMap<Ticket, TicketDto>().ConstructUsing(TicketDto.Create);
            cfg.CreateMap<TicketDto, Ticket>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<UserDevice, UserDeviceDto>().ConstructUsing(UserDeviceDto.Create);
            cfg.CreateMap<UserDeviceDto, UserDevice>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<User, mPOS.Data.MongoDB.DTOs.UserDto>().ConstructUsing(mPOS.Data.MongoDB.DTOs.UserDto.Create);
            cfg.CreateMap<mPOS.Data.MongoDB.DTOs.UserDto, User>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<UserProfile, UserProfileDto>().ConstructUsing(UserProfileDto.Create);
            // No factory is given for this direction. AutoMapper builds the UserProfile by its own
            // constructor rules and then fills the settable members by name.
            cfg.CreateMap<UserProfileDto, UserProfile>();

            // Creating a new User from a UserProfile throws. Mapping onto an existing User
            // instance skips construction, so that call succeeds and copies only IsActive,
            // UserName, Name and Devices, plus other settable members with matching names. Because
            // the factory takes the context parameter, it is in-memory only.
            cfg.CreateMap<UserProfile, User>().ConstructUsing((x, _) => throw new NotSupportedException("Mapping from UserProfile to User is not supported."))
                .ForMember(x => x.IsActive, opts => opts.MapFrom(y => y.IsActive))
                .ForMember(x => x.UserName, opts => opts.MapFrom(y => y.UserName))
                .ForMember(x => x.Name, opts => opts.MapFrom(y => y.Name))
                .ForMember(x => x.Devices, opts => opts.MapFrom(y => y.Devices));
            // The explicitly typed single-parameter lambda is an expression. The constructor
            // convention rewrites it so it runs only in memory, and the four listed members are
            // then copied again from the User.
            cfg.CreateMap<User, UserProfile>().ConstructUsing((User user) => UserProfile.Create(user))
                .ForMember(x => x.IsActive, opts => opts.MapFrom(y => y.IsActive))
                .ForMember(x => x.UserName, opts => opts.MapFrom(y => y.UserName))
                .ForMember(x => x.Name, opts => opts.MapFrom(y => y.Name))
                .ForMember(x => x.Devices, opts => opts.MapFrom(y => y.Devices));
            // Name and UserName are copied after construction in both directions.
            cfg.CreateMap<UserInfo, UserInfoDto>().ConstructUsing(UserInfoDto.Create)
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.UserName, o => o.MapFrom(y => y.UserName));
            cfg.CreateMap<UserInfoDto, UserInfo>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Name, o => o.MapFrom(y => y.Name))
                .ForMember(x => x.UserName, o => o.MapFrom(y => y.UserName));

            cfg.CreateMap<Vat, VatDto>().ConstructUsing(VatDto.Create);
            cfg.CreateMap<VatDto, Vat>().ConstructUsing(x => x.ToModel());

            // Category and Rate are copied explicitly in both directions after the factory.
            cfg.CreateMap<VatInfo, VatInfoDto>().ConstructUsing(VatInfoDto.Create)
                .ForMember(x => x.Category, o => o.MapFrom(y => y.Category))
                .ForMember(x => x.Rate, o => o.MapFrom(y => y.Rate));
            cfg.CreateMap<VatInfoDto, VatInfo>().ConstructUsing(x => x.ToModel())
                .ForMember(x => x.Category, o => o.MapFrom(y => y.Category))
                .ForMember(x => x.Rate, o => o.MapFrom(y => y.Rate));

            // VAT incomes use the wrapper pattern. Items are built with VatIncomeDto.Create
            // directly, so the single-item map registered further down is not needed for this
            // list.
            cfg.CreateMap<VatIncomes, List<VatIncomeDto>>().ConstructUsing((x, _) => x?.Select(VatIncomeDto.Create).ToList());
            cfg.CreateMap<List<VatIncomeDto>, VatIncomes>().ConstructUsing((x, _) => x?.ToVatIncomes());

            cfg.CreateMap<Zone, ZoneDto>().ConstructUsing(ZoneDto.Create);
            cfg.CreateMap<ZoneDto, Zone>().ConstructUsing(x => x.ToModel());

            // Zone items map as a wrapper. A null source gives null, and each item is built with
            // ZoneItemDto.Create.
            cfg.CreateMap<ZoneItems, List<ZoneItemDto>>().ConstructUsing((x, _) => x?.Select(ZoneItemDto.Create).ToList());
            cfg.CreateMap<List<ZoneItemDto>, ZoneItems>().ConstructUsing((x, _) => x?.ToZoneItems());

            cfg.CreateMap<VatIncome, VatIncomeDto>().ConstructUsing(VatIncomeDto.Create);
            cfg.CreateMap<VatIncomeDto, VatIncome>().ConstructUsing(x => x.ToModel());

            // Two SessionDto types are in use. This pair maps the model to and from the
            // Repositories one.
            cfg.CreateMap<Session, Repositories.SessionDto>().ConstructUsing(Repositories.SessionDto.Create);
            cfg.CreateMap<Repositories.SessionDto, Session>().ConstructUsing(x => x.ToModel());
            // The sessions' sort options name the members of the client-facing DTO.
            cfg.CreateMap<mPOS.API.Infrastructure.DTOs.SessionDto, Session>().ConstructUsing(x => x.ToModel());
            // The refresh token DTO is built with its constructor taking the model, not a static
            // Create. As a one-parameter lambda, it is rewritten to run only in memory.
            cfg.CreateMap<SessionRefreshToken, Repositories.SessionRefreshTokenDto>().ConstructUsing(i => new Repositories.SessionRefreshTokenDto(i));
            cfg.CreateMap<Repositories.SessionRefreshTokenDto, SessionRefreshToken>().ConstructUsing(x => x.ToModel());

            // The session identity maps to the DTO type in the API infrastructure namespace, not
            // to a repository type.
            cfg.CreateMap<SessionIdentity, mPOS.API.Infrastructure.DTOs.SessionIdentityDto>().ConstructUsing(mPOS.API.Infrastructure.DTOs.SessionIdentityDto.Create);
            cfg.CreateMap<mPOS.API.Infrastructure.DTOs.SessionIdentityDto, SessionIdentity>().ConstructUsing(x => x.ToModel());

            cfg.CreateMap<Portos.API.Core.Models.ApiKey, Portos.API.Core.DTOs.ApiKeyDto>().ConstructUsing(Core.DTOs.ApiKeyDto.Create);
            // Both directions use a static Create method: the DTO's Create builds the DTO, and the
            // model's own Create builds the ApiKey from the DTO.
            cfg.CreateMap<Portos.API.Core.DTOs.ApiKeyDto, Portos.API.Core.Models.ApiKey>().ConstructUsing(Core.Models.ApiKey.Create);
        }
    }
}
