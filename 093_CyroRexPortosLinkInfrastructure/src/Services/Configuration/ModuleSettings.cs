/*
 * Base for per-module settings backed by a named section of IAppSettings. The section is fetched
 * or created once, in the constructor. Its values are then read on each property access.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Services.Configuration
{
    public abstract class ModuleSettings : IModuleSettings
    {
        protected readonly IAppSettings appSettings;
        protected readonly ISettings moduleSettings;

        public ModuleSettings(string configSectionName, IAppSettings appSettings)
        {
            if (string.IsNullOrEmpty(configSectionName))
            {
                throw new ArgumentException("Invalid configuration section name.", nameof(configSectionName));
            }

            Name = configSectionName;
            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            // GetOrCreateSection gives the getters below a section to read even when none was
            // stored before.
            this.moduleSettings = appSettings.GetOrCreateSection(configSectionName);
        }

        public string Name { get; }

        /// <summary>
        /// A missing Active key reads as true. Both getters query the section on every access, so
        /// later changes to the section show through.
        /// </summary>
        public bool IsActive => this.moduleSettings.GetAsOrDefault("Active", true);

        public int SortHint => this.moduleSettings.GetAsOrDefault<int>("SortHint");
    }
}
