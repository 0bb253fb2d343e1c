using Newtonsoft.Json;
using System.Text;
using WellaLio.Configuration.Converters;
using JsonConverter = WellaLio.Configuration.Converters.JsonConverter<WellaLio.Configuration.DTOs.ClientConfigurationDTO>;
using ClientConfigurationDTO = WellaLio.Configuration.DTOs.ClientConfigurationDTO;

namespace WellaLio.Configuration.DataSources
{
    /// <summary>
    /// Represents a mechanism for persisting <see cref="ClientConfiguration"/> instances in JSON format.
    /// </summary>
    public class JsonClientConfigurationFileDataSource : ClientConfigurationFileDataSource
    {
        /// <summary>
        /// Static because it is called from constructor initializers, before the instance exists.
        /// The default converter writes indented JSON with camel-case property names and enum names
        /// as strings.
        /// </summary>
        private static JsonConverter CreateDefaultConverter()
        {
            // Each data source gets its own converter and its own settings object.
            return new JsonConverter();
        }

        /// <summary>
        /// The given settings replace the defaults entirely. Camel-case names and string enums
        /// apply only if the caller configures them.
        /// </summary>
        private static JsonConverter CreateDefaultConverter(JsonSerializerSettings settings)
        {
            // Null settings throw ArgumentNullException here, before the base constructor runs. A
            // null encoding is rejected by the base class with ArgumentNullException.
            return new JsonConverter(settings);
        }

        /// <summary>Initializes a new instance of the <see cref="JsonClientConfigurationFileDataSource"/> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <see cref="ClientConfiguration" /> in JSON format.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of white-space character(s).
        /// </exception>
        public JsonClientConfigurationFileDataSource(string fileName)
            : base(fileName, CreateDefaultConverter())
        { }

        /// <summary>Initializes a new instance of the <see cref="JsonClientConfigurationFileDataSource"/> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <see cref="ClientConfiguration" /> in JSON format.
        /// </param>
        /// <param name="encoding">
        /// The encoding to use for reading and writing the file.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of white-space character(s).
        /// </exception>
        public JsonClientConfigurationFileDataSource(string fileName, Encoding encoding)
            : base(fileName, encoding, CreateDefaultConverter())
        { }

        /// <summary>Initializes a new instance of the <see cref="JsonClientConfigurationFileDataSource"/> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <see cref="ClientConfiguration" /> in JSON format.
        /// </param>
        /// <param name="serializerSettings">
        /// The <see cref="JsonSerializerSettings" /> settings instance to use when converting instance types.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of white-space character(s).
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="serializerSettings"/> is <see langword="null"/>.
        /// </exception>
        public JsonClientConfigurationFileDataSource(string fileName, JsonSerializerSettings serializerSettings)
            : base(fileName, CreateDefaultConverter(serializerSettings))
        { }

        /// <summary>Initializes a new instance of the <see cref="JsonClientConfigurationFileDataSource"/> class.</summary>
        /// <param name="fileName">
        /// The name of the file to store instance of type <see cref="ClientConfiguration" /> in JSON format.
        /// </param>
        /// <param name="encoding">
        /// The encoding to use for reading and writing the file.
        /// </param>
        /// <param name="serializerSettings">
        /// The <see cref="JsonSerializerSettings" /> settings instance to use when converting instance types.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="fileName"/> is either <see langword="null"/>, empty or consists only of white-space character(s).
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="serializerSettings"/> is <see langword="null"/>.
        /// </exception>
        public JsonClientConfigurationFileDataSource(string fileName, Encoding encoding, JsonSerializerSettings serializerSettings)
            : base(fileName, encoding, CreateDefaultConverter(serializerSettings))
        { }
    }
}
