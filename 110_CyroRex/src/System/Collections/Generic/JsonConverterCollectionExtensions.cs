/*
 * Returns the converter of exactly type T from a Json.NET converter list. The factory creates and
 * appends one only when none is present.
 */
using Newtonsoft.Json;
using System.Linq;

namespace System.Collections.Generic
{
    public static class JsonConverterCollectionExtensions
    {
        public static T GetOrAdd<T>(this IList<JsonConverter> self, Func<T> converterFactory) where T : JsonConverter
        {
            T converter = (T)self.FirstOrDefault(i => i.GetType() == typeof(T));

            if (converter is null)
            {
                converter = converterFactory();
                self.Add(converter);
            }

            return converter;
        }
    }
}
