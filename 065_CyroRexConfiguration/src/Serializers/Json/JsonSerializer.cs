/*
 * Wraps a Newtonsoft.Json serializer to write values of T as JSON text and read them back through
 * readers and writers owned by the caller.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace CyroRex.Configuration.Serializers.Json
{
    public class JsonSerializer<T> : ISerializer<T>, IDisposable
    {
        private readonly JsonSerializer serializer;
        /// <summary>
        /// Shared by every instance built with the parameterless constructor, so those instances
        /// all use the same default settings.
        /// </summary>
        private static readonly JsonSerializer defaultSerializer = CreateDefaultSerializer();

        public JsonSerializer() : this(defaultSerializer) { }

        public JsonSerializer(JsonSerializer serializer)
        {
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public void Serialize(TextWriter writer, T value)
        {
            // Setting CloseOutput to false means disposing the JsonTextWriter leaves the caller's
            // writer open.
            using (new JsonTextWriter(writer) { CloseOutput = false })
            {
                serializer.Serialize(writer, value);
            }
        }

        public T Deserialize(TextReader reader)
        {
            var jsonReader = new JsonTextReader(reader);
            return serializer.Deserialize<T>(jsonReader);
        }

        /// <summary>
        /// There is nothing to release, because the instance holds only the JsonSerializer
        /// reference.
        /// </summary>
        void IDisposable.Dispose()  { }

        private static JsonSerializer CreateDefaultSerializer() => new JsonSerializer();
    }
}
