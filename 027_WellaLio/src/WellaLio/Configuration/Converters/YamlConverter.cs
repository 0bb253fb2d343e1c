using System;
using System.IO;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace WellaLio.Configuration.Converters
{
    /// <summary>
    /// Reads and writes <typeparamref name="T"/> as YAML with camel-case keys, the same names the JSON converter
    /// writes; enums are written by name.
    /// </summary>
    public class YamlConverter<T> : Converter<T>
        where T : class
    {
        private readonly ISerializer serializer;
        private readonly IDeserializer deserializer;

        public YamlConverter()
        {
            // Both builders use the same camel-case convention, so a file this converter writes
            // reads back into the same properties.
            serializer = new SerializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .Build();
            // Unknown keys in the file are skipped instead of failing the load, so a file with
            // extra settings still reads.
            deserializer = new DeserializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .IgnoreUnmatchedProperties()
                .Build();
        }

        public override T Deserialize(TextReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            return deserializer.Deserialize<T>(reader);
        }

        public override void Serialize(TextWriter writer, T value)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            serializer.Serialize(writer, value);
        }
    }
}
