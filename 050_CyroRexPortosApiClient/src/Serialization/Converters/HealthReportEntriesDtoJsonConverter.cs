/*
 * Reads a JSON object in which each property name picks the entry DTO type: three known keys map
 * to specific subclasses and any other key to FeatureHealthReportEntryDto. The serializer then
 * populates each value into that instance. Writing is not supported.
 */
using System;
using Newtonsoft.Json;
using CyroRex.Portos.ApiClient.DTOs;

namespace CyroRex.Portos.ApiClient.Serialization.Converters;

internal sealed class HealthReportEntriesDtoJsonConverter : JsonConverter<HealthReportEntriesDto>
{
    public override HealthReportEntriesDto ReadJson(
        JsonReader reader, 
        Type objectType, 
        HealthReportEntriesDto existingValue, 
        bool hasExistingValue,
        JsonSerializer serializer
        )
    {
        if (reader.TokenType != JsonToken.StartObject)
            throw new JsonException($"Start object token type expected, {reader.TokenType} received.");

        HealthReportEntriesDto result = new();

        while (reader.Read())
        {
            // An empty object {} returns an empty result.
            if (reader.TokenType == JsonToken.EndObject)
            {
                return result;
            }
            
            if (reader.TokenType != JsonToken.PropertyName)
                throw new JsonException($"Property name token type expected, {reader.TokenType} received.");

            string propertyName = (string)reader.Value!;
            // For example, "license" yields LicenseHealthReportEntryDto, while an unknown key such
            // as "database" yields FeatureHealthReportEntryDto.
            HealthReportEntryDto value = propertyName switch
            {
                "license" => new LicenseHealthReportEntryDto(),
                "orderEndpoints" => new OrderEndpointsHealthReportEntryDto(),
                "fiscalPrinters" => new FiscalPrintersHealthReportEntryDto(),
                _ => new FeatureHealthReportEntryDto()
            };

            // Moves from the property name to its value, which Populate fills into the pre-built
            // instance.
            reader.Read();
            serializer.Populate(reader, value);
            // A repeated key overwrites the earlier entry.
            result[propertyName] = value;
        }

        // Reached only when the reader runs out before the closing EndObject.
        throw new JsonException("Invalid HealthReportEntriesDto value. Non-empty dictionary expected.");
    }

    /// <summary>
    /// With CanWrite false, Newtonsoft falls back to default serialization for writing, so
    /// WriteJson only throws if called directly.
    /// </summary>
    public override bool CanWrite => false;

    public override void WriteJson(JsonWriter writer, HealthReportEntriesDto value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }
}
