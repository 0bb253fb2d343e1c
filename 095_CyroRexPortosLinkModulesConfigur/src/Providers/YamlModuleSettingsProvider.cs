/*
 * Ties one module section, by name, to the YamlAppSettings that owns it. Load returns the existing
 * section or creates an empty one. Save stores the given settings under the name, adding or
 * replacing, then saves the application configuration, so saving one section rewrites the whole
 * file.
 */
using System;

using CyroRex.Portos.Link.Modules.Configuration.Models;

namespace CyroRex.Portos.Link.Modules.Configuration.Providers
{
    using Settings = CyroRex.Portos.Link.Modules.Configuration.Models.Settings;

    /// <summary>
    /// Represents an instance of <see cref="ISettingsProvider" /> that
    /// manages <see cref="Settings" /> of module inside <see cref="YamlAppSettings"/> configuration.
    /// </summary>
    /// <seealso cref="ISettingsProvider" />
    internal sealed class YamlModuleSettingsProvider : ISettingsProvider
    {
        private readonly YamlAppSettings appSettings;
        private readonly string sectionName;

        public YamlModuleSettingsProvider(YamlAppSettings appSettings, string sectionName)
        {
            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            // Not checked for null; a null name fails later at the dictionary lookup or store with
            // ArgumentNullException.
            this.sectionName = sectionName;
        }

        public Settings Load()
        {
            return appSettings.GetOrCreateSection(sectionName);
        }

        public void Save(Settings settings)
        {
            appSettings.ModulesSettings[sectionName] = settings ?? throw new ArgumentNullException(nameof(settings));

            appSettings.Save();
        }
    }
}
