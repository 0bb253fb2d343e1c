using System.Runtime.CompilerServices;

using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Extensions
{
    /// <summary>
    /// Provides simple, utility extension methods for <see cref="ISettings"/> callers.
    /// </summary>
    public static class ISettingsExtensions
    {
        /// <summary>
        /// Retrieves setting with the specified key and as the specified type, if it is present in the collection.
        /// </summary>
        /// <typeparam name="T">The type of value to return.</typeparam>
        /// <param name="self">This <see cref="ISettings"/> instance.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <returns>Setting value.</returns>
        /// <exception cref="KeyNotFoundException">Setting with the specified key is not present.</exception>
        /// <exception cref="InvalidCastException">Requested type does not match stored value type.</exception>
        public static T GetAs<T>(this ISettings self, [CallerMemberName] string key = default)
        {
            // The key comes from CallerMemberName, so a property getter named MaxItems reads the
            // setting "MaxItems" unless a key is passed.
            return self.GetAs<T>(key);
        }

        /// <summary>
        /// Determines whether the <see cref="ISettings"/> contains a setting with the specified key.
        /// </summary>
        /// <typeparam name="T">The type of value to return.</typeparam>
        /// <param name="self">This <see cref="ISettings"/> instance.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found;
        /// otherwise, the default value for the type of the <paramref name="value" /> parameter. This parameter is passed uninitialized.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <returns><c>true</c> if <see cref="ISettings"/> contains setting with the specified key; otherwise, <c>false</c>.</returns>
        public static bool TryGetAs<T>(this ISettings self, out T value, [CallerMemberName] string key = default)
        {
            // The out parameter comes before the key here so that the key can stay optional and
            // default to the caller's name.
            return self.TryGetAs<T>(key, out value);
        }

        /// <summary>
        /// Gets the as or default, if setting is not present in collection.
        /// </summary>
        /// <typeparam name="T">The type of value to return.</typeparam>
        /// <param name="self">This <see cref="ISettings"/> instance.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <returns>Setting value.</returns>
        /// <exception cref="InvalidCastException">Requested type does not match stored value type.</exception>
        public static T GetAsOrDefault<T>(this ISettings self, [CallerMemberName] string key = default)
        {
            // This passes default(T) as the fallback, so a missing setting gives null for
            // reference types and zero for numbers.
            return self.GetAsOrDefault(default(T), key);
        }

        /// <summary>
        /// Gets the as or default, if setting is not present in collection.
        /// </summary>
        /// <typeparam name="T">The type of value to return.</typeparam>
        /// <param name="self">This <see cref="ISettings"/> instance.</param>
        /// <param name="defaultValue">The value that should be returned if setting is not present.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <returns>Setting value.</returns>
        /// <exception cref="InvalidCastException">Requested type does not match stored value type.</exception>
        public static T GetAsOrDefault<T>(this ISettings self, T defaultValue, [CallerMemberName] string key = default)
        {
            // A missing key is not an error here; only a stored value of the wrong type can still
            // throw.
            if (self.TryGetAs<T>(key, out T result))
            {
                return result;
            }
            else
            {
                // The fallback is returned as given, and it is not stored in the collection.
                return defaultValue;
            }
        }

        /// <summary>
        /// Stores the specified setting in the collection or overrides it if it is already present. If value is <c>null</c>, setting is removed from collection.
        /// </summary>
        /// <typeparam name="T">The type of setting.</typeparam>
        /// <param name="self">This <see cref="Settings"/> instance.</param>
        /// <param name="value">The setting value.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <exception cref="ArgumentException">Setting name is null, empty or just whitespaces.</exception>
        public static void Set<T>(this Models.Settings self, T value, [CallerMemberName] string key = default)
        {
            // A null value removes the setting instead of storing null, so IsSet becomes false
            // afterwards.
            self.Set(key, value);
        }

        /// <summary>
        /// Removes the specified setting from the collection.
        /// </summary>
        /// <param name="self">This <see cref="Settings"/> instance.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <exception cref="ArgumentException">Setting name is null, empty or just whitespaces.</exception>
        public static void UnSet(this Models.Settings self, [CallerMemberName] string key = default)
        {
            // When called from a property setter, the caller's name is that property's name, so
            // the matching setting is removed.
            self.UnSet(key);
        }

        /// <summary>
        /// Checks if given setting is present in the collection.
        /// </summary>
        /// <param name="self">This <see cref="ISettings"/> instance.</param>
        /// <param name="key">Actual key name used to store setting. If it is not defined, the caller's name is used.</param>
        /// <returns><c>true</c> if given setting is present; otherwise <c>false</c>.</returns>
        public static bool IsSet(this SettingsBase self, [CallerMemberName] string key = default)
        {
            // This takes SettingsBase rather than ISettings, so an ISettings reference must be
            // cast before calling it.
            return self.IsSet(key);
        }
    }
}
