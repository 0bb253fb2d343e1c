/*
 * Reads a client configuration file, choosing YAML or JSON parsing from the file extension, and
 * copies its storage settings into a StorageConfiguration.
 */
using WellaLio.Configuration;
using WellaLio.Configuration.DataSources;
using WellaLio.StorageManagement.Migrations.Domain;
using System.IO;

namespace WellaLio.StorageManagement.Migrations.Helpers
{
    internal static class StorageConfigurationHelper
    {
        public static Domain.StorageConfiguration Load(string configFilePath)
        {
            // Example: "client.yml" gives ".yml", which is upper-cased and stripped to "YML", so
            // the YAML source is selected.
            var extension = Path.GetExtension(configFilePath).ToUpperInvariant().TrimStart('.');

            ClientConfigurationFileDataSource dataSource;

            switch (extension)
            {
                case "YAML":
                case "YML":
                    dataSource = new YamlClientConfigurationFileDataSource(configFilePath);
                    break;
                case "JSON":
                // Any other extension, including none, falls back to JSON.
                default:
                    dataSource = new JsonClientConfigurationFileDataSource(configFilePath);
                    break;
            }

            var config = dataSource.Load();
            var indexTablePath = config.Storage.IndexTableFilePath;

            // The storage Location value is copied into SerialPortName.
            return new Domain.StorageConfiguration()
            {
                IndexTablePath = indexTablePath,
                StorageModel = config.Storage.StorageModel,
                SerialPortName = config.Storage.Location
            };
        }
    }
}
