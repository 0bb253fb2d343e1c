/*
 * Gives typed settings access where the key defaults, through CallerMemberName, to the name of the
 * calling member. A property named Theme therefore reads and writes the key Theme without spelling
 * it out.
 */
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using System.Runtime.CompilerServices;

namespace CyroRex.Portos.Core.Extensions
{
  public static class ISettingsExtensions
  {
    public static T GetAs<T>(this ISettings self, [CallerMemberName] string key = null)
    {
      return ((IReadOnlySettings)self).GetAs<T>(key);
    }

    public static bool TryGetAs<T>(this ISettings self, out T value, [CallerMemberName] string key = null)
    {
      return ((IReadOnlySettings)self).TryGetAs<T>(key, out value);
    }

    public static T GetAsOrDefault<T>(this ISettings self, [CallerMemberName] string key = null)
    {
      return self.GetAsOrDefault(default(T), key);
    }

    public static T GetAsOrDefault<T>(this ISettings self, T defaultValue, [CallerMemberName] string key = null)
    {
      // When TryGetAs returns false, defaultValue is returned. The one-argument overload passes
      // default(T), for example 0 for int.
      return ((IReadOnlySettings)self).TryGetAs<T>(key, out var value) ? value : defaultValue;
    }

    /// <summary>
    /// Writing and unsetting take the concrete Settings type, whereas reading works on any
    /// ISettings.
    /// </summary>
    public static void Set<T>(this Models.Settings self, T value, [CallerMemberName] string key = null)
    {
      self.Set(key, value);
    }

    public static void UnSet(this Models.Settings self, [CallerMemberName] string key = null)
    {
      self.UnSet(key);
    }

    public static bool IsSet(this SettingsBase self, [CallerMemberName] string key = null)
    {
      return self.IsSet(key);
    }
  }
}
