/*
 * Converts an untyped setting value into a requested type by round-tripping it through YAML text.
 * The value is serialized with a local serializer, then read back for the target type with the
 * deserializer passed in. Values loaded from the file arrive as generic dictionaries, lists and
 * scalars, and defaults may be anonymous objects. The round trip turns either, such as a list of
 * Name and ArticleCategories mappings, into typed objects.
 */
using System;
using System.IO;
using System.Text;

using YamlDotNet.Serialization;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    internal sealed class YamlSettingsValueDeserializer : ISettingsValueDeserializer
    {
        private readonly YamlDotNet.Serialization.Serializer serializer = new YamlDotNet.Serialization.Serializer();
        private readonly YamlDotNet.Serialization.Deserializer deserializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="YamlSettingsValueDeserializer" /> class.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public YamlSettingsValueDeserializer(Deserializer deserializer)
        {
            this.deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
        }

        /// <summary>
        /// Deserializes YAML encoded value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public object Deserialize(object value, Type type)
        {
            var valueStr = new StringBuilder();
            using (var writer = new StringWriter(valueStr))
            {
                serializer.Serialize(writer, value);
            }

            using (var reader = new StringReader(valueStr.ToString()))
            {
                var settings = deserializer.Deserialize(reader, type);
                return settings;
            }
        }
    }
}
