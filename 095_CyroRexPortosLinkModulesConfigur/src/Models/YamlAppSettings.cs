using System;
using System.Collections.Generic;

using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.Configuration.Providers;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Represents a YAML based configuration that supports save and load operation of application settings,
    /// and settings of modules such as <see cref="Settings"/>.
    /// </summary>
    /// <seealso cref="IAppSettings" />
    internal sealed class YamlAppSettings : IAppSettings
    {
        private readonly YamlAppSettingsProvider settingsProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="YamlAppSettings"/> class.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <exception cref="ArgumentNullException">settingsProvider</exception>
        public YamlAppSettings(YamlAppSettingsProvider settingsProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));

            // Starts empty; sections are added by Create or by GetOrCreateSection.
            ModulesSettings = new Dictionary<string, Settings>();
        }

        /// <summary>
        /// Gets or sets the API URL.
        /// </summary>
        /// <value>The API URL.</value>
        public string ApiUrl { get; private set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public string Culture { get; private set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets or sets the application update url.
        /// </summary>
        /// <value>The application update url.</value>
        public string ApplicationUpdateUrl { get; private set; }

        internal IDictionary<string, Settings> ModulesSettings { get; }

        /// <summary>
        /// Checks if application settings contains a settings for some module or not.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns></returns>
        public bool ContainsSection(string moduleName)
        {
            return ModulesSettings.ContainsKey(moduleName);
        }

        /// <summary>
        /// Tries to get the settings of module.
        /// </summary>
        /// <param name="sectionName">Name of the module.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public bool TryGetSection(string sectionName, out Settings settings)
        {
            return ModulesSettings.TryGetValue(sectionName, out settings);
        }

        /// <summary>
        /// Tries to get the settings of specified module.
        /// </summary>
        /// <param name="sectionName">The name of the module.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public bool TryGetSection(string sectionName, out ISettings settings)
        {
            bool result = TryGetSection(sectionName, out Settings section);
            settings = section;
            return result;
        }

        /// <summary>
        /// Explicit interface method so callers of IAppSettings get ISettings while the concrete
        /// class returns Settings.
        /// </summary>
        ISettings IAppSettings.GetOrCreateSection(string sectionName) => GetOrCreateSection(sectionName);

        /// <summary>
        /// The first call adds an empty section, and repeat calls return the same instance. A null
        /// name throws from the dictionary.
        /// </summary>
        public Settings GetOrCreateSection(string sectionName)
        {
            if (!ModulesSettings.TryGetValue(sectionName, out Settings settings))
            {
                var settingsProvider = new YamlModuleSettingsProvider(this, sectionName);
                settings = new Settings(settingsProvider);

                AddModuleSettings(sectionName, settings);
            }

            return settings;
        }

        /// <summary>
        /// Returns a snapshot dictionary; adding or removing sections later does not change it, but
        /// each Settings is the live one.
        /// </summary>
        public IReadOnlyDictionary<string, ISettings> GetModules()
        {
            var modules = new Dictionary<string, ISettings>();
            foreach (var item in ModulesSettings)
            {
                modules.Add(item.Key, item.Value);
            }

            return modules;
        }

        private void AddModuleSettings(string moduleName, Settings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Add throws on a duplicate name, which cannot happen from Create because YAML keys
            // come from a dictionary.
            ModulesSettings.Add(moduleName, settings);
        }

        public bool RemoveSection(string moduleName)
        {
            return ModulesSettings.Remove(moduleName);
        }

        /// <summary>
        /// Saves this instance of application settigns.
        /// </summary>
        public void Save()
        {
            // Saves every section and the top-level values together into the one file.
            settingsProvider.Save(this);
        }

        public static YamlAppSettings Create(YamlAppSettingsProvider appSettingsProvider, YamlSettingsValueDeserializer deserializer, YamlAppSettingsDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));

            string culture = dto.Culture;
            // An empty or missing culture falls back to sk-SK, which is also the default written
            // by CreateDefault.
            if (string.IsNullOrEmpty(culture))
                culture = "sk-SK";

            var settings = new YamlAppSettings(appSettingsProvider)
            {
                ApiUrl = dto.ApiUrl,
                ApplicationUpdateUrl = dto.ApplicationUpdateUrl,
                Culture = culture,
                DeviceName = dto.DeviceName
            };

            // Modules can be null when the YAML omits or blanks the key, since the deserializer
            // overwrites the constructor's empty dictionary.
            if (dto.Modules != null)
            {
                foreach (var moduleItem in dto.Modules)
                {
                    string sectionName = moduleItem.Key;
                    var properties = moduleItem.Value;
                    // Each section keeps the deserialized dictionary by reference, so Set edits it
                    // directly.
                    var moduleSettings = new Settings(
                        new YamlModuleSettingsProvider(settings, sectionName),
                        deserializer,
                        properties);

                    settings.AddModuleSettings(sectionName, moduleSettings);
                }
            }

            return settings;
        }
    }
}
