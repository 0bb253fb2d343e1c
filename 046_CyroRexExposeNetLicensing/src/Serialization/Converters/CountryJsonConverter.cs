using System;
using CyroRex.ISO3166;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Licensing.Serialization.Converters;

public class CountryJsonConverter: JsonConverter<Country>
{
    /// <summary>
    /// This is a mutable static. Changing it affects every converter created without an explicit
    /// format.
    /// </summary>
    public static CountryFormat DefaultStringFormat = CountryFormat.Alpha3;

    private readonly CountryFormat? _countryFormat;

    public CountryJsonConverter(CountryFormat? stringFormat = null) {
        _countryFormat = stringFormat;
    }

    protected CountryFormat StringFormat => _countryFormat ?? DefaultStringFormat;

    /// <summary>
    /// An integer is read as a numeric code and a string in the active format. A null token gives
    /// no country, and any other token throws.
    /// </summary>
    public override Country ReadJson(JsonReader reader, Type objectType, Country existingValue, bool hasExistingValue, JsonSerializer serializer) {
        return reader.TokenType switch {
            JsonToken.Integer => Country.GetByNumericCode(Convert.ToInt32(reader.Value!)),
            JsonToken.String  => Country.Parse((string)reader.Value!, StringFormat),
            JsonToken.Null    => default,
            _                 => throw new JsonSerializationException($"Unexpected token {reader.TokenType} when parsing {nameof(Country)}.")
        };
    }

    /// <summary>
    /// This always writes a string, so a country read from a numeric code is written back in the
    /// string format.
    /// </summary>
    public override void WriteJson(JsonWriter writer, Country value, JsonSerializer serializer) {
        writer.WriteValue(value.ToString(StringFormat));
    }
}
