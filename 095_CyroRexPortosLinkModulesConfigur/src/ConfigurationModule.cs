/*
 * Loads the application settings from the YAML file at the path the container's IPathResolver
 * gives. If the file or its directory is missing, it builds the defaults and writes them to disk.
 * It then registers the result in the Unity container, so later resolutions share one instance.
 */
using System;

using Microsoft.Practices.Unity;

using Prism.Modularity;

using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.Configuration.Providers;

namespace CyroRex.Portos.Link.Modules.Configuration
{
    public class ConfigurationModule : IModule
    {
        private readonly IUnityContainer container;

        public ConfigurationModule(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public void Initialize()
        {
            IPathResolver pathResolver = container.Resolve<IPathResolver>();
            YamlAppSettingsProvider settingsProvider = new YamlAppSettingsProvider(pathResolver.ConfigurationFilePath);
            IAppSettings appSettings;
            try
            {
                // Other IOExceptions and YAML parse errors are not caught here and abort module
                // initialization.
                appSettings = settingsProvider.Load();
            }
            catch (System.IO.IOException ex) when ((ex is System.IO.DirectoryNotFoundException)
                                  || (ex is System.IO.FileNotFoundException))
            {
                // If file doesn't exists, create some default settings and save it
                appSettings = settingsProvider.CreateDefault();
                settingsProvider.Save(appSettings);
            }

            // Registered under IAppSettings, the declared type of the variable, rather than under
            // the concrete YamlAppSettings.
            container.RegisterInstance(appSettings);
        }
    }
}
