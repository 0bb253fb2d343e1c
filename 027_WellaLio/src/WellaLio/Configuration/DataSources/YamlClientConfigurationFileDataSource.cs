using System.Text;
using WellaLio.Configuration.Converters;
using ClientConfigurationDTO = WellaLio.Configuration.DTOs.ClientConfigurationDTO;

namespace WellaLio.Configuration.DataSources
{
    /// <summary>
    /// Represents a mechanism for persisting <see cref="ClientConfiguration"/> instances in YAML format.
    /// </summary>
    public class YamlClientConfigurationFileDataSource : ClientConfigurationFileDataSource
    {
        /// <summary>
        /// Each instance gets its own converter. The file holds ClientConfigurationDTO, not
        /// ClientConfiguration itself.
        /// </summary>
        public YamlClientConfigurationFileDataSource(string fileName)
            : base(fileName, new YamlConverter<ClientConfigurationDTO>())
        { }

        /// <summary>
        /// Same as above, but the caller chooses the text encoding.
        /// </summary>
        public YamlClientConfigurationFileDataSource(string fileName, Encoding encoding)
            : base(fileName, encoding, new YamlConverter<ClientConfigurationDTO>())
        { }
    }
}
