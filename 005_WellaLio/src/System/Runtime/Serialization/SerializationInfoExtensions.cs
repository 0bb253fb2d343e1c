/*
 * Helpers for reading and writing optional SerializationInfo entries. The writers skip null
 * values, so no entry is created for them. The readers first scan the entries with HasMember and
 * return null or false when the name is missing, instead of letting GetValue throw.
 */
using System.Diagnostics.CodeAnalysis;

#pragma warning disable IDE0130

// ReSharper disable once CheckNamespace
namespace System.Runtime.Serialization;

internal static class SerializationInfoExtensions
{
    /// <summary>
    /// The struct and class constraints let both overloads share one name. This one unwraps the
    /// nullable before adding, so the stored value is the plain T.
    /// </summary>
    public static bool TryAddValue<T>(this SerializationInfo self, string name, T? value)
        where T : struct
    {
        if (self == null)
            throw new ArgumentNullException(nameof(self));

        if (value.HasValue)
        {
            self.AddValue(name, value.Value);
            return true;
        }

        return false;
    }

    public static bool TryAddValue<T>(this SerializationInfo self, string name, T? value)
        where T : class
    {
        if (self == null)
            throw new ArgumentNullException(nameof(self));

        if (value != null)
        {
            self.AddValue(name, value);
            return true;
        }

        return false;
    }

    public static T? GetNullableValue<T>(this SerializationInfo self, string name)
        where T : struct
    {
        // A missing entry yields null rather than default(T), so a stored zero and an absent entry
        // can be told apart.
        if (TryGetValue(self, name, typeof(T), out var e))
            return (T)e;

        return null;
    }

    public static string? GetStringOrDefault(this SerializationInfo self, string name)
    {
        if (TryGetValue(self, name, typeof(string), out var e))
            return (string)e;

        return null;
    }

    public static bool TryGetValue<T>(this SerializationInfo self, string name, [NotNullWhen(true)] out object? value)
    {
        if (self == null)
            throw new ArgumentNullException(nameof(self));

        if (HasMember(self, name))
        {
            value = self.GetValue(name, typeof(T))!;
            return true;
        }

        value = null;

        return false;
    }

    public static bool TryGetValue(this SerializationInfo self, string name, Type type, [NotNullWhen(true)] out object? value)
    {
        if (self == null)
            throw new ArgumentNullException(nameof(self));

        if (HasMember(self, name))
        {
            value = self.GetValue(name, type)!;
            return true;
        }

        value = null;

        return false;
    }

    /// <summary>
    /// Performs a linear scan with ordinal, case-sensitive name comparison, so each lookup costs
    /// time in proportion to the number of entries.
    /// </summary>
    private static bool HasMember(this SerializationInfo self, string name)
    {
        var e = self.GetEnumerator();
        while (e.MoveNext())
        {
            var i = e.Current;
            if (StringComparer.Ordinal.Equals(i.Name, name))
            {
                return true; 
            }
        }

        return false;
    }
}

#pragma warning restore IDE0130
