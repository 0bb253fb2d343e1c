/*
 * Deserializes print contexts polymorphically. The JSON object is buffered, its printer-name
 * property picks a concrete subtype, and the serializer then populates that instance from the same
 * buffered object. Writing is turned off, so the default serialization handles output. The JSON
 * name of the printer-name property is resolved through JsonHelper on first use and cached in the
 * converter instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WellaLio.API.DTOs;
using WellaLio.API.Helpers;
using System;

namespace WellaLio.API.Serialization.Converters;

public sealed class RegisterReceiptPrintContextDTOJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) =>
        objectType == typeof(RegisterReceiptPrintContextDTO);

    public override bool CanWrite => false;

    /// <summary>
    /// Filled on the first ReadJson and reused afterwards, so it reflects the contract resolver of
    /// the serializer used on that first call.
    /// </summary>
    private string _printerNamePropertyName;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(reader, nameof(reader));
        ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));

        // A JSON null yields a null result without loading an object.
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        // Get the 'printerName' JSON property name.
        string printerNameJsonPropertyName = GetOrSetPrinterNamePropertyName(serializer);

        // Loading into a JObject consumes the object from the reader, so it can be inspected here
        // and replayed below.
        JObject jobject = JObject.Load(reader);

        // Load the string value of the 'printerName' property.
        JToken printerNameProperty = jobject.GetValue(printerNameJsonPropertyName, StringComparison.OrdinalIgnoreCase);

        // The lookup ignores case, so PRINTERNAME also matches; a missing property throws, while a
        // present property holding null does not.
        if (printerNameProperty is null)
        {
            throw new JsonSerializationException($"Required property '{printerNameJsonPropertyName}' was not found in JSON.");
        }

        // A JSON null value gives a null string, which falls through to the base type.
        string? printerName = printerNameProperty.Value<string>();

        RegisterReceiptPrintContextDTO instance = CreateRegisterReceiptPrintContextDTO(printerName);

        // A fresh reader over the buffered object is needed because the original reader has
        // already moved past it.
        reader = jobject.CreateReader();

        // Fills the chosen subtype from the buffered JSON, including the printer name itself.
        serializer.Populate(reader, instance);

        return instance;
    }

    private static RegisterReceiptPrintContextDTO CreateRegisterReceiptPrintContextDTO(string? printerName)
    {
        const string posPrinterName = "pos";
        const string emailPrinterName = "email";

        // Matching is exact and case-sensitive: "email" and "pos" select subtypes, while "POS",
        // null or any other value gives the base type.
        return printerName switch
        {
            emailPrinterName => new RegisterReceiptEmailPrintContextDTO(),
            posPrinterName => new RegisterReceiptPosPrintContextDTO(),
            _ => new RegisterReceiptPrintContextDTO()
        };
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    private string GetOrSetPrinterNamePropertyName(JsonSerializer jsonSerializer)
    {
        // Get the 'printerName' JSON property name.
        if (string.IsNullOrEmpty(_printerNamePropertyName))
        {
            _printerNamePropertyName = JsonHelper.GetJsonPropertyName(jsonSerializer, typeof(RegisterReceiptPrintContextDTO), nameof(RegisterReceiptPrintContextDTO.PrinterName));
        }

        return _printerNamePropertyName;
    }
}
