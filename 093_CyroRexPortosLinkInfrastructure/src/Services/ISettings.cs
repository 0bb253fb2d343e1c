using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    /// <summary>
    /// Writable settings section; changes persist only after Save.
    /// </summary>
    public interface ISettings : IDictionary<string, object>, IReadOnlySetings
    {
        /// <summary>
        /// Raised before a value is stored.
        /// </summary>
        event EventHandler<SettingChangingEventArgs> SettingChanging;

        /// <summary>
        /// Sets the setting value for the specified key.
        /// </summary>
        void Set<T>(string key, T value);

        void Unset<T>(string key);

        /// <summary>
        /// Persists all pending changes.
        /// </summary>
        void Save();
    }
}
