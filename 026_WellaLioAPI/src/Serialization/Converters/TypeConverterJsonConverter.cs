/*
 * Writes a value of T as a JSON string made by the TypeConverter of T in the invariant culture,
 * writes null for a null value, and reads strings back through the same converter.
 */
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace WellaLio.API.Serialization.Converters;

/// <summary>
/// Writes a value as the string its <see cref="TypeConverter"/> makes of it, and reads it back
/// through the same converter.
/// </summary>
public sealed class TypeConverterJsonConverter<T> : JsonConverter<T>
{
    /// <summary>
    /// Looked up once for each closed type T and shared by every converter instance for that T.
    /// </summary>
    private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(T));

    public override void WriteJson(JsonWriter writer, T? value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteValue(Converter.ConvertToString(null, CultureInfo.InvariantCulture, value));
    }

    public override T? ReadJson(JsonReader reader, Type objectType, T? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A JSON null gives default(T), so a non-nullable value type reads as its zero value.
        if (reader.TokenType == JsonToken.Null)
            return default;

        // A token that is not a string, such as a number, is first turned into invariant-culture
        // text, so a double 12.5 becomes "12.5" before the converter parses it.
        var text = reader.TokenType == JsonToken.String ? (string)reader.Value! : System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
        return (T?)Converter.ConvertFromString(null, CultureInfo.InvariantCulture, text!);
    }
}
