/*
 * Lets settings accessors read their value by name without a string literal: the key defaults,
 * through CallerMemberName, to the name of the calling member, so a property getter reads the
 * setting named after itself.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System.Runtime.CompilerServices;
    using CyroRex.mPOS.Core.Interfaces;

    public static class IReadOnlySettingsExtensions
    {
        public static T GetAs<T>(this IReadOnlySettings self, [CallerMemberName]string key = null)
        {
            return self.GetAs<T>(key);
        }

        public static T GetAsOrDefault<T>(this IReadOnlySettings self, [CallerMemberName]string key = null)
        {
            return self.GetAsOrDefault(default(T), key);
        }

        public static T GetAsOrDefault<T>(this IReadOnlySettings self, T defaultValue, [CallerMemberName]string key = null)
        {
            T result;

            // A failed lookup returns defaultValue, which the shorter overload sets to default(T);
            // a missing key and a stored default value therefore look the same.
            if (!self.TryGetAs(key, out result))
            {
                result = defaultValue;
            }

            return result;
        }

        public static bool IsSet(this IReadOnlySettings self, [CallerMemberName]string key = null)
        {
            return self.IsSet(key);
        }
    }
}
