/*
 * Newtonsoft.Json converter that reads and writes booleans as the integers 0 and 1.
 */
using Newtonsoft.Json;
using System;

namespace CyroRex.Expose.Net.Client.Serialization
{
    public sealed class BooleanIntegerConverter : JsonConverter<bool>
    {
        public static readonly BooleanIntegerConverter Instance = new();

        public override bool ReadJson(JsonReader reader, Type objectType, bool existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Only integer tokens are accepted; the true and false literals, strings and null all
            // throw.
            if (reader.TokenType != JsonToken.Integer)
            {
                throw new JsonSerializationException("Invalid token type. Expecting integer value.");
            }

            // Newtonsoft boxes ordinary integer tokens as long, which this cast relies on. Only 0
            // and 1 map to a boolean, and any other value, such as 2, throws.
            var longValue = (long)reader.Value!;
            return longValue switch
            {
                0 => false,
                1 => true,
                _ => throw new JsonSerializationException("Invalid boolean value. Expecting 0 or 1."),
            };
        }

        public override void WriteJson(JsonWriter writer, bool value, JsonSerializer serializer)
        {
            writer.WriteValue(value ? 1 : 0);
        }
    }
}
