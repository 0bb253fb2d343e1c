/*
 * Loads and saves a ClientConfiguration through a file-backed data source of
 * ClientConfigurationDTO. That source does the reading and writing, using the given encoding
 * (UTF-8 by default) and converter. This class only translates between the DTO and the
 * configuration in both directions.
 */
using System;
using System.Text;
using WellaLio.Configuration.Converters;
using WellaLio.Configuration.DTOs;

namespace WellaLio.Configuration.DataSources
{
    public class ClientConfigurationFileDataSource : IDataSource<ClientConfiguration>
    {
        public ClientConfigurationFileDataSource(String fileName, IConverter<ClientConfigurationDTO> converter)
            : this(fileName, Encoding.UTF8, converter)
        {
        }

        public ClientConfigurationFileDataSource(String fileName, Encoding encoding, IConverter<ClientConfigurationDTO> converter)
        {
            this.DataSource = new FileDataSource<ClientConfigurationDTO>(fileName, encoding, converter);
        }

        private IDataSource<ClientConfigurationDTO> DataSource { get; }

        public ClientConfiguration Load()
        {
            var dto = this.DataSource.Load();
            // A null DTO from the file source yields null rather than a default configuration.
            if (dto != null)
            {
                var o = new ClientConfiguration();
                dto.BindTo(o);
                return o;
            }

            return null;
        }

        public void Save(ClientConfiguration configuration)
        {
            // A null configuration is not rejected but is passed to the file source's Save as a
            // null DTO.
            var dto = configuration == null ? null : new ClientConfigurationDTO(configuration);
            this.DataSource.Save(dto);
        }
    }
}
