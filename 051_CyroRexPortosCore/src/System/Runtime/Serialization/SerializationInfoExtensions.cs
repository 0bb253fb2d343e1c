/*
 * Adds lookup by name to SerializationInfo without the exception that GetValue throws for a
 * missing entry. TryGetValue scans the entries with an ordinal name match, and GetValueOrDefault
 * wraps it to return default when nothing matches.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.Serialization
{
    public static class SerializationInfoExtensions
    {
        public static bool TryGetValue<T>(this SerializationInfo info, string name, [MaybeNullWhen(false)] out T value)
        {
            SerializationInfoEnumerator e = info.GetEnumerator();
            while (e.MoveNext())
            {
                SerializationEntry current = e.Current;
                // With an ordinal comparison, names must match exactly, case included, and the
                // first matching entry wins.
                if (StringComparer.Ordinal.Equals(current.Name, name))
                {
                    // A stored value of another type makes this cast throw InvalidCastException
                    // instead of returning false.
                    value = (T)current.Value;
                    return true;
                }
            }

            value = default;
            return false;
        }

        [return: MaybeNull]
        public static T GetValueOrDefault<T>(this SerializationInfo info, string name)
        {
            if (info.TryGetValue(name, out T value))
                return value;

            return default;
        }
    }
}
