/*
 * Lets callers register JSON converters in a static list shared by every resolver instance, and
 * attaches the first matching one to each object contract the resolver builds. The Map overloads
 * add either a converter backed by a delegate or a converter type created with its parameterless
 * constructor. Registration order decides which converter wins when several accept the same type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CyroRex.Common.Json;
using CyroRex.Common.Json.Converters;

namespace CyroRex.Portos.API.Resolvers
{
    public class CustomCreationContractResolver : DefaultContractResolver
    {
        private static readonly ICollection<JsonConverter> converters = new Collection<JsonConverter>();


        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            // Only object contracts come through this override, so array, dictionary and primitive
            // types never receive these converters.
            var converter = converters.FirstOrDefault(c => c.CanConvert(objectType));
            if (converter != null)
            {
                contract.Converter = converter;
            }

            return contract;
        }

        public static void Map<T>(Func<Type, JObject<T>, T> factory)
            where T : class
        {
            var converter = new JsonCreationConverterFactory<T>(factory);
            converters.Add(converter);
        }

        public static void Map<TClass, TConverter>()
            where TClass : class
            where TConverter : JsonCustomCreationConverter<TClass>, new()
        {
            var converter = new TConverter();
            converters.Add(converter);
        }
    }
}
