/*
 * Mirrors the layout of the YAML file: four top-level strings and a Modules mapping from section
 * name to key/value entries. The deserializer fills it on load, and Create builds one from live
 * settings for saving, copying each section through a SettingsBaseDto.
 */
using System;
using System.Collections.Generic;

using CyroRex.Portos.Link.Infrastructure;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    internal sealed class YamlAppSettingsDto
    {
        public YamlAppSettingsDto()
        {
            // Starts non-null so defaults can be added directly; a file can still leave it null,
            // which YamlAppSettings.Create checks for.
            Modules = new Dictionary<string, Dictionary<string, object>>();
        }

        public string ApiUrl { get; set; }

        public string Culture { get; set; }

        public string DeviceName { get; set; }

        public string ApplicationUpdateUrl { get; set; }

        public Dictionary<string, Dictionary<string, object>> Modules { get; set; }

        internal static object Create(IAppSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            var modules = new Dictionary<string, Dictionary<string, object>>();
            foreach (var item in settings.GetModules())
            {
                string moduleName = item.Key;
                var sectionSettings = new SettingsBaseDto((IDictionary<string, object>)item.Value);
                // Empty sections are left out of the file, so a section created by
                // GetOrCreateSection and never set is gone after the next load.
                if (sectionSettings.Count > 0)
                {
                    modules.Add(moduleName, sectionSettings);
                }
            }

            return new YamlAppSettingsDto
            {
                ApiUrl = settings.ApiUrl,
                Culture = settings.Culture,
                DeviceName = settings.DeviceName,
                Modules = modules,
                ApplicationUpdateUrl = settings.ApplicationUpdateUrl
            };
        }
    }
}
