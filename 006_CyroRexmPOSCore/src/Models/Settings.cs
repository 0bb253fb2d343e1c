/*
 * Typed, writable settings store: the generic getters and Set<T> wrap the non-generic members of
 * SettingsBase, which convert to and from the stored strings.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Collections.Extensions;
    using Data;
    using Interfaces;
    using System.Collections.Generic;

    public class Settings : SettingsBase, IDeepCloneable<Settings>, ISettings, IReadOnlySettings
    {
        public Settings()
        {
        }

        public Settings(IDictionary<string, string> dict)
        {
            if (dict == null)
                throw new System.ArgumentNullException(nameof(dict));

            // AddRange writes straight into Items, so this constructor raises no SettingChanging
            // event.
            Items.AddRange(dict);
        }

        public Settings(Settings settings)
            : this(settings.Items)
        {
        }

        public T GetAs<T>(string key)
        {
            return (T)GetAs(key, typeof(T));
        }

        public bool TryGetAs<T>(string key, out T value)
        {
            var result = TryGetAs(key, typeof(T), out var o);
            value = result ? (T)o : default(T);
            return result;
        }

        public T GetAsOrDefault<T>(string key)
        {
            return GetAsOrDefault(key, default(T));
        }

        public T GetAsOrDefault<T>(string key, T defaultValue)
        {
            // Only a missing key yields defaultValue; a stored string that fails to convert still
            // throws, and a null or empty key throws ArgumentException.
            return TryGetAs(key, typeof(T), out var o) ? (T)o : defaultValue;
        }

        public void Set<T>(string key, T value)
        {
            base.Set(key, (object)value);
        }

        /// <summary>
        /// Copies Items into a new dictionary, which the constructor then copies again into the
        /// clone's own Items.
        /// </summary>
        private Settings DeepClone() => new Settings(new Dictionary<string, string>(Items));

        Settings IDeepCloneable<Settings>.DeepClone() => DeepClone();

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
