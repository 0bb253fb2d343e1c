/*
 * Converts Country values to and from JSON with Newtonsoft.Json. Reading accepts a numeric code, a
 * string in the configured format or null. Writing always emits the string form in that same
 * format.
 */
using Newtonsoft.Json;
using CyroRex.ISO3166;

namespace CyroRex.Expose.Net.Serialization.Converters
{
    public class CountryJsonConverter : JsonConverter<Country>
    {
        /// <summary>
        /// This field is shared by every instance. Because StringFormat reads it on each call,
        /// changing it affects every converter built without an explicit format, including
        /// converters that already exist.
        /// </summary>
        public static CountryFormat DefaultStringFormat = CountryFormat.TwoLetterCode;

        private readonly CountryFormat? _countryFormat;

        public CountryJsonConverter(CountryFormat? stringFormat = null)
        {
            _countryFormat = stringFormat;
        }

        protected CountryFormat StringFormat => _countryFormat ?? DefaultStringFormat;

        public override Country ReadJson(
            JsonReader reader, Type objectType,
            Country existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                    // Numbers are looked up as numeric codes. A value outside the Int32 range
                    // makes Convert.ToInt32 throw OverflowException.
                    return Country.GetByNumericCode(Convert.ToInt32(reader.Value));
                case JsonToken.String:
                    return Country.Parse((string) reader.Value, StringFormat);
                case JsonToken.Null:
                    return default;
                default:
                    throw new JsonSerializationException(
                        $"Unexpected token {reader.TokenType} when parsing {nameof(Country)}.");
            }
        }

        public override void WriteJson(JsonWriter writer, Country value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString(StringFormat));
        }
    }
}
