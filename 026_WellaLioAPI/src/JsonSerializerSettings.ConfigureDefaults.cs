/*
 * Applies the API's Json.NET setup to a settings object in place and returns it. It sets
 * camel-case names through the alias-aware resolver, local ISO dates, and custom converters for
 * amounts, quantities, VAT rates, string enums and several DTOs. It also adds discriminator-based
 * subtype handling for registration results, locations and receipts. The optional callback runs
 * last, so it can change or add to anything set here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using JsonSubTypes;
using WellaLio.API.DTOs;
using WellaLio.API.Serialization.Converters;
using WellaLio.Core.Data.Helpers;
namespace WellaLio.API;

public static class WellaLioApiApplicationJsonSerializerSettingsExtensions
{
    public static JsonSerializerSettings ConfigureDefaults(this JsonSerializerSettings self, Action<JsonSerializerSettings> configure = null)
    {
        // OverrideSpecifiedNames camel-cases names set by attributes too, while dictionary keys
        // and extension data names keep their case.
        var propertyNamingStrategy = new CamelCaseNamingStrategy
        {
            OverrideSpecifiedNames = true,
            ProcessDictionaryKeys = false,
            ProcessExtensionDataNames = false,
        };

        var resolver = new CustomContractResolver(propertyNamingStrategy);
        self.ContractResolver = resolver;
        // DateTime values are converted to local time, so the K in the format writes the local
        // offset, such as +01:00, rather than Z.
        self.DateTimeZoneHandling = DateTimeZoneHandling.Local;
        self.DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ssK";
        self.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        // DateTimeOffset values are handled by this converter with the time zone returned by
        // TimeZoneHelper.
        self.Converters.Add(new DateTimeOffsetWithCustomTimeZoneConverter(TimeZoneHelper.GetEuropeBratislavaTimeZone()));
        self.Converters.Add(new AmountJsonConverter());
        self.Converters.Add(new QuantityJsonConverter());
        self.Converters.Add(new VatRateJsonConverter());
        self.Converters.Add(new StringEnumConverter());
        self.Converters.Add(new DuplicateKeyJsonConverter());
        self.Converters.Add(new QuantityDTOJsonConverter());
        self.Converters.Add(new RegisterReceiptPrintContextDTOJsonConverter());
        self.Converters.Add(new ApiExtensionOptionsDtoConverter());
        // When reading, the "$type" value picks the subtype, and SerializeDiscriminatorProperty
        // writes it back on output, both for registration results here and for locations below.
        self.Converters.Add(JsonSubtypesConverterBuilder
            .Of(typeof(RegisterResultDTO), "$type")
            .RegisterSubtype(typeof(RegisterReceiptResultDTO), RegistrationType.Receipt)
            .RegisterSubtype(typeof(RegisterLocationResultDTO), RegistrationType.Location)
            .SerializeDiscriminatorProperty()
            .Build());
        self.Converters.Add(JsonSubtypesConverterBuilder
            .Of(typeof(LocationDTO), "$type")
            .RegisterSubtype(typeof(GeoCoordinatesDTO), LocationType.GPS)
            .RegisterSubtype(typeof(PhysicalAddressDTO), LocationType.Address)
            .RegisterSubtype(typeof(OtherLocationDTO), LocationType.Other)
            .SerializeDiscriminatorProperty()
            .Build());
        // Receipts are told apart by their ReceiptType property instead of "$type".
        self.Converters.Add(JsonSubtypesConverterBuilder
            .Of(typeof(ReceiptBaseDTO), "ReceiptType")
            .RegisterSubtype(typeof(CashRegisterReceiptDTO), ReceiptType.CashRegister)
            .RegisterSubtype(typeof(InvalidReceiptDTO), ReceiptType.Invalid)
            .RegisterSubtype(typeof(ParagonReceiptDTO), ReceiptType.Paragon)
            .RegisterSubtype(typeof(InvoiceReceiptDTO), ReceiptType.Invoice)
            .RegisterSubtype(typeof(InvoiceParagonReceiptDTO), ReceiptType.InvoiceParagon)
            .RegisterSubtype(typeof(DepositReceiptDTO), ReceiptType.Deposit)
            .RegisterSubtype(typeof(WithdrawReceiptDTO), ReceiptType.Withdraw)
            .SerializeDiscriminatorProperty()
            .Build());

        configure?.Invoke(self);

        return self;
    }
}
