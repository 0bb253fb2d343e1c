/*
 * Converts decimal values to and from JSON for both System.Text.Json and Newtonsoft.Json, so
 * either serializer accepts the same input forms. Each reader takes a JSON number as it is, or
 * parses a JSON string under the invariant culture. For any other token it throws its own
 * library's JsonException. Both writers emit a plain JSON number.
 */
using System;
using System.Globalization;
using System.Text.Json;
using Newtonsoft.Json;
using JsonException = System.Text.Json.JsonException;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using JsonTokenNS = Newtonsoft.Json.JsonToken;
using JsonTokenSTJ = System.Text.Json.JsonTokenType;

namespace App.Serialization;

/// <summary>
/// Converter should convert also formatted numbers as per InvariantCulture.
/// </summary>
internal sealed class SystemTextDecimalConverter :
    System.Text.Json.Serialization.JsonConverter<decimal> // System.Text.Json
{
    public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenSTJ.Number:
                 return reader.GetDecimal();
            
            case JsonTokenSTJ.String:
                // NumberStyles.Number allows thousands separators, a decimal point, a leading or
                // trailing sign and surrounding whitespace, but no exponent: "1,234.50" yields
                // 1234.50, while "1e3" fails and throws.
                if (decimal.TryParse(reader.GetString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value))
                { 
                    return value; 
                }
                else
                { throw new JsonException("Bad format - "+reader.GetString()); }

            default:
                // Any token other than a number or string ends here, including null and arrays.
                throw new JsonException("Bad JsonTokenType - "+reader.TokenType);
        }
    }

    public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
    {
        // Always writes a number, so a value that was read from a string is written back as a
        // number, not text.
        writer.WriteNumberValue(value);
    }
}

/// <summary>
/// Converter should convert also formatted numbers as per InvariantCulture.
/// </summary>
internal sealed class NewtonsoftDecimalConverter :
    Newtonsoft.Json.JsonConverter<decimal> // JsonNet
{
    public override decimal ReadJson(JsonReader reader, Type objectType, decimal existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        switch (reader.TokenType)
        {
            case JsonTokenNS.Integer:
                // The invariant culture keeps this conversion independent of the current thread's
                // culture.
                return Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);

            case JsonTokenNS.Float:
                return Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);

            case JsonTokenNS.String:
                // Same parse rules as the System.Text.Json reader, so both serializers accept and
                // reject the same strings.
                if (decimal.TryParse((string)reader.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value))
                {
                    return value;
                }

                throw new Newtonsoft.Json.JsonException("Bad format - " + reader.Value);

            default:
                throw new Newtonsoft.Json.JsonException("Bad JsonTokenType - " + reader.TokenType);
        }
    }

    public override void WriteJson(JsonWriter writer, decimal value, JsonSerializer serializer)
    {
        writer.WriteValue(value);
    }
}
