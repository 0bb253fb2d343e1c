/*
 * Reads settings keyed by the calling member's name, so a settings property can call these without
 * a key and look up its own name.
 */
using System.Runtime.CompilerServices;
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.Core.Extensions
{
    public static class IReadOnlySettingsExtensions
    {
        public static T GetAs<T>(this IReadOnlySettings self, [CallerMemberName] string key = null!) =>
            self.GetAs<T>(key);


        public static T GetAsOrDefault<T>(this IReadOnlySettings self, [CallerMemberName] string key = null!) =>
            GetAsOrDefault(self, default(T)!, key);


        /// <summary>
        /// Returns defaultValue whenever TryGetAs reports false. The overload without a default
        /// passes default(T), for example 0 for int or null for a reference type.
        /// </summary>
        public static T GetAsOrDefault<T>(this IReadOnlySettings self, T defaultValue, [CallerMemberName] string key = null!) =>
            self.TryGetAs(key, out T value) ? value : defaultValue;


        public static bool IsSet(this IReadOnlySettings self, [CallerMemberName] string key = null!) =>
            self.IsSet(key);
    }
}
