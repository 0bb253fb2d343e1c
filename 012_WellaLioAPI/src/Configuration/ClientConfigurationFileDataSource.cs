/*
 * Exposes the client section of the API configuration as a load/save data source. Each call goes
 * through the configuration manager for the whole API configuration, and Save writes the full
 * configuration back after combining the current one with the given client configuration.
 */
using WellaLio.Configuration.DataSources;
using System;

namespace WellaLio.API.Configuration
{
   internal class ClientConfigurationFileDataSource : IDataSource<ClientConfiguration>
   {
      private readonly ApiConfigurationManager apiConfigurationManager;

      public ClientConfigurationFileDataSource(ApiConfigurationManager apiConfigurationManager)
      {
         this.apiConfigurationManager = apiConfigurationManager ?? throw new ArgumentNullException(nameof(apiConfigurationManager));
      }

      public ClientConfiguration Load()
      {
         var apiConfig = apiConfigurationManager.Load();
         // Returns null when the manager yields no configuration.
         var clientConfig = apiConfig?.GetClientConfiguration();
         return clientConfig;
      }

      public void Save(ClientConfiguration configuration)
      {
         if (configuration == null)
            throw new ArgumentNullException(nameof(configuration));
         // Reloads the current configuration before saving so the combined object starts from what
         // is stored now.
         var currentApiConfig = apiConfigurationManager.Load();
         var apiConfig = currentApiConfig.With(configuration, false);
         apiConfigurationManager.Save(apiConfig);
      }
   }
}
