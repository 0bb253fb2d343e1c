/*
 * Reads typed values out of a BsonDocument by member name. The raw BsonValue is found with the
 * document's own lookup, written out as JSON, and deserialized into the requested type. GetValue
 * throws when the member is absent, while TryGetValue returns false and the default value.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using System;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class BsonDocumentExtensions
    {
        public static TMember GetValue<TMember>(this BsonDocument self, string memberName)
        {
            TMember value;
            // TMember is a type parameter and not BsonValue, so this call binds to the generic
            // TryGetValue extension below rather than BsonDocument's own TryGetValue.
            if (!self.TryGetValue(memberName, out value))
            {
                throw new BsonSerializationException($"Member '{memberName}' not found.");
            }
            return value;
        }

        public static bool TryGetValue<TMember>(this BsonDocument self, string memberName, out TMember value)
        {
            BsonValue bsonValue;
            bool memberExists = self.TryGetValue(memberName, out bsonValue);
            if (memberExists)
            {
                value = ToObject<TMember>(bsonValue);
                return memberExists;
            }
            value = default(TMember);
            return memberExists;
        }

        private static TMember ToObject<TMember>(BsonValue bsonValue)
        {
            if (bsonValue == null)
            {
                throw new ArgumentNullException(nameof(bsonValue));
            }
            // The value takes a round trip through JSON text, so TMember can be any type the
            // serializer registry can read from JSON.
            return BsonSerializer.Deserialize<TMember>(bsonValue.ToJson());
        }
    }
}
