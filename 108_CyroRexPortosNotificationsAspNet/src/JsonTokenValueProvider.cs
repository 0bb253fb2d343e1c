/*
 * Keeps an already parsed JSON token together with the serializer that read it. This lets a
 * payload be turned into a requested type later, or written out again unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR
{
    internal sealed class JsonTokenValueProvider : IValueProvider
    {
        private readonly JToken token;
        private readonly JsonSerializer serializer;

        public JsonTokenValueProvider(JToken token, JsonSerializer jsonSerializer)
        {
            this.token = token ?? throw new ArgumentNullException(nameof(token));
            this.serializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
        }

        /// <summary>
        /// The stored serializer is used here so its converters and settings apply to the
        /// conversion.
        /// </summary>
        public T Deserialize<T>() => token.ToObject<T>(serializer);

        public void Serialize(TextWriter writer)
        {
            // CloseOutput is turned off so disposing the JsonTextWriter leaves the caller's
            // TextWriter open.
            using (var jsonWriter = new JsonTextWriter(writer) { CloseOutput = false })
            {
                // Disposing the JsonTextWriter flushes it into `writer`.
                Serialize(jsonWriter);
            }
        }

        /// <summary>
        /// Only the serializer's converters are passed along; its other settings do not affect how
        /// the token is written.
        /// </summary>
        public void Serialize(JsonWriter writer) => token.WriteTo(writer, serializer.Converters.ToArray());
    }
}
