/*
 * Loads and saves ClientConfiguration in a file by wrapping a FileDataSource of
 * ClientConfigurationDTO. Save converts the configuration to a DTO, and Load converts the DTO it
 * reads back. This object creates the wrapped source in its constructor, owns it, and disposes it
 * with itself.
 */
using System;
using System.Text;

namespace WellaLio.Configuration.DataSources {
    public class ClientConfigurationFileDataSource : IDataSource<ClientConfiguration>, IDisposable {
        private readonly FileDataSource<DTOs.ClientConfigurationDTO> _dataSource;

        /// <summary>
        /// This overload defaults the file encoding to UTF-8.
        /// </summary>
        public ClientConfigurationFileDataSource(string fileName, Converters.IConverter<DTOs.ClientConfigurationDTO> converter)
            : this(fileName, Encoding.UTF8, converter) {
        }

        public ClientConfigurationFileDataSource(string fileName, Encoding encoding, Converters.IConverter<DTOs.ClientConfigurationDTO> converter) => _dataSource =
            new FileDataSource<DTOs.ClientConfigurationDTO>(fileName, encoding, converter);

        private FileDataSource<DTOs.ClientConfigurationDTO> DataSource => _dataSource;

        /// <summary>
        /// A null DTO from the file yields a null configuration rather than a conversion error.
        /// </summary>
        public ClientConfiguration Load() => DataSource.Load()?.ToClientConfiguration();

        public void Save(ClientConfiguration configuration) {
            // A null configuration is passed on as a null DTO, so FileDataSource decides how
            // saving null behaves.
            var dto = configuration is not null ? new DTOs.ClientConfigurationDTO(configuration) : null;

            DataSource.Save(dto);
        }

        /// <summary>
        /// The wrapped source is disposed only on the disposing path; there is no finalizer here,
        /// so false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                DataSource.Dispose();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
