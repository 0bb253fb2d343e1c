/*
 * Read-only wrapper over a private Settings instance: typed lookups forward to it, and nothing
 * here writes to it. Copies and clones rebuild a fresh Settings from ToDictionary, so two
 * instances never share storage.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Interfaces;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Data;

    public class ReadOnlySettings : IReadOnlySettings, IDeepCloneable<ReadOnlySettings>
    {
        readonly Settings settings;

        public ReadOnlySettings()
        {
            settings = new Settings();
        }

        public ReadOnlySettings(IDictionary<string, string> dict)
        {
            settings = new Settings(dict);
        }

        public ReadOnlySettings(ReadOnlySettings settings)
            : this()
        {
            // Replaces the Settings that this() just created. The source must not be null, and its
            // ToDictionary copy keeps the two instances independent.
            this.settings = new Settings(settings.ToDictionary());
        }

        public ReadOnlySettings DeepClone() => new ReadOnlySettings(this);

        object IDeepCloneable.DeepClone() => DeepClone();

        public virtual T GetAs<T>(string key)
        {
            return settings.GetAs<T>(key);
        }

        public virtual bool TryGetAs<T>(string key, out T value)
        {
            return settings.TryGetAs(key, out value);
        }

        public virtual T GetAsOrDefault<T>(string key)
        {
            return settings.GetAsOrDefault<T>(key);
        }

        public virtual T GetAsOrDefault<T>(string key, T defaultValue)
        {
            return settings.GetAsOrDefault(key, defaultValue);
        }

        public virtual bool IsSet(string key)
        {
            return settings.IsSet(key);
        }

        /// <summary>
        /// Copies the pairs into a new dictionary on each call, so callers may modify the result
        /// without touching these settings.
        /// </summary>
        public virtual Dictionary<string, string> ToDictionary() => new Dictionary<string, string>(settings);
        
        public ReadOnlyDictionary<string, string> ToReadOnlyDictionary() => new ReadOnlyDictionary<string, string>(ToDictionary());

        /// <summary>
        /// The cast reaches the explicit IEnumerable implementation of SettingsBase, which
        /// enumerates its Items.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ((IEnumerable<KeyValuePair<string, string>>)settings).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
