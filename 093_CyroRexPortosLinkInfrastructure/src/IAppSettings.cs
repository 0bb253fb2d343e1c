/*
 * Application-wide settings: a few fixed string values plus named sections. Each section is an
 * ISettings dictionary that can be looked up, created or removed by name.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Infrastructure
{
    public interface IAppSettings
    {
        string ApiUrl { get; }

        string DeviceName { get; }

        string Culture { get; }

        string ApplicationUpdateUrl { get; }



        bool TryGetSection(string sectionName, out ISettings settings);

        bool ContainsSection(string sectionName);

        /// <summary>
        /// ModuleSettings calls this in its constructor to get its section without a separate
        /// existence check.
        /// </summary>
        ISettings GetOrCreateSection(string sectionName);

        bool RemoveSection(string sectionName);



        IReadOnlyDictionary<string, ISettings> GetModules();
    }
}
