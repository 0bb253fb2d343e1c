/*
 * Adapts a delegate into a custom-creation converter. When T is deserialized, Create hands the
 * target type and the parsed JObject<T> to the stored factory, returns whatever it builds, and
 * ignores any existing value.
 */
using System;
using CyroRex.Common.Json;
using CyroRex.Common.Json.Converters;

namespace CyroRex.Portos.API.Resolvers
{
    public class JsonCreationConverterFactory<T> : JsonCustomCreationConverter<T>
        where T : class
    {
        private readonly Func<Type, JObject<T>, T> factoryMethod;


        public JsonCreationConverterFactory(Func<Type, JObject<T>, T> factory)
        {
            factoryMethod = factory ?? throw new ArgumentNullException(nameof(factory));
        }


        protected override T Create(Type objectType, object existingValue, JObject<T> jObject)
        {
            return factoryMethod(objectType, jObject);
        }
    }
}
