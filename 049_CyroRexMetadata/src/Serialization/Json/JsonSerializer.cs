/*
 * Adapts a Newtonsoft.Json JsonSerializer to the library's ISerializer contract for one type.
 * Callers either supply a configured serializer or share a static default one. Serialize writes a
 * value to a TextWriter, and Deserialize reads one back from a TextReader. Dispose releases
 * nothing.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace CyroRex.Metadata.Serialization.Json
{
    public class JsonSerializer<T> : ISerializer<T>, IDisposable
    {
        /// <summary>
        /// Built once per closed generic type and shared by every instance made with the
        /// parameterless constructor.
        /// </summary>
        private static readonly JsonSerializer defaultSerializer = CreateDefaultSerializer();

        private readonly JsonSerializer serializer;

        public JsonSerializer()
            : this(defaultSerializer)
        {
        }

        public JsonSerializer(JsonSerializer serializer)
        {
            // Null is rejected here so that Serialize and Deserialize never have to check the
            // field.
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public void Serialize(TextWriter writer, T value)
        {
            using (var jsonWriter = new JsonTextWriter(writer) { CloseOutput = false })
                serializer.Serialize(writer, value);
        }
        public T Deserialize(TextReader reader)
        {
            var jsonReader = new JsonTextReader(reader);
            // Reads a single value of type T with the configured serializer settings.
            return serializer.Deserialize<T>(jsonReader);
        }
        void IDisposable.Dispose()
        {
            // nothing to do
        }

        /// <summary>
        /// Uses Newtonsoft defaults with no custom settings or converters.
        /// </summary>
        private static JsonSerializer CreateDefaultSerializer()
            => new();
    }
}
