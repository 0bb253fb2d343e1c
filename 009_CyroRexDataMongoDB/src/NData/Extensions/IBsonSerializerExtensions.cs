/*
 * Helpers for BSON serializers. One detects a decimal serializer that stores values as strings,
 * and the other serializes any value to JSON text with a chosen serializer.
 */
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using System;
using System.IO;

namespace CyroRex.Data.MongoDB.NData.Extensions
{
    public static class IBsonSerializerExtensions
    {
        public static bool IsStringDecimalSerializer(this IBsonSerializer self)
        {
            // Matches DecimalSerializer and its subclasses only. Any other serializer, including
            // null, gives false.
            return self is DecimalSerializer decimalSerializer && decimalSerializer.Representation == global::MongoDB.Bson.BsonType.String;
        }

        public static string ToJson(
            this IBsonSerializer self,
            object value,
            JsonWriterSettings writerSettings = null,
            Action<BsonSerializationContext.Builder> configurator = null,
            BsonSerializationArgs args = default(BsonSerializationArgs))
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (JsonWriter jsonWriter = new JsonWriter(stringWriter, writerSettings ?? JsonWriterSettings.Defaults))
                {
                    BsonSerializationContext context = BsonSerializationContext.CreateRoot(jsonWriter, configurator);
                    self.Serialize(context, args, value);
                }
                // The string is read only after the JsonWriter has been disposed, so its output
                // has reached the StringWriter. Null writer settings fall back to
                // JsonWriterSettings.Defaults.
                return stringWriter.ToString();
            }
        }
    }
}
