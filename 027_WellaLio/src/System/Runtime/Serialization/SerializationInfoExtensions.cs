using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.Serialization;

/// <summary>
/// Predstavuje rozšírenia metód objektu <see cref="SerializationInfo"/>.
/// </summary>
public static class SerializationInfoExtensions
{
    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje pridanie novej hodnoty objeku.
    /// </summary>
    /// <typeparam name="T">
    /// Typ hodnoty, ktorá je pridaná do odmiestneho formátu.
    /// </typeparam>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    /// <param name="value">Hodnota.</param>
    /// <exception cref="ArgumentNullException">Argument <paramref name="self"/> je <see langword="null"/>.</exception>
    public static bool TryAddValue<T>(this SerializationInfo self, string name, T? value)
        where T : struct
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        // Nothing is written for null, so on reading the entry is absent. GetNullableValue then
        // returns null, because the entry is not found.
        if (value.HasValue)
        {
            self.AddValue(name, value.Value);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje pridanie novej hodnoty objeku.
    /// </summary>
    public static bool TryAddValue<T>(this SerializationInfo self, string name, T? value)
        where T : class
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        // A null reference is skipped and no entry is written. Reading returns null through the
        // same absence, so a stored null never has to be distinguished from a missing one.
        if (value != null)
        {
            self.AddValue(name, value);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje načítanie hodnoty objeku.
    /// </summary>
    /// <typeparam name="T">Typ hodnoty, ktorá je načítaná v odmiestneho formátu.</typeparam>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    public static T? GetNullableValue<T>(this SerializationInfo self, string name)
        where T : struct
    {
        // Returns null only when the entry is absent. A present entry that cannot be converted to
        // T throws from GetValue rather than returning null.
        return self.TryGetValue(name, typeof(T), out object? value) ? (T)value : null;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje načítanie hodnoty objeku.
    /// </summary>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    public static string? GetStringOrDefault(this SerializationInfo self, string name)
    {
        return self.TryGetValue(name, typeof(string), out object? value) ? (string)value : null;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje načítanie hodnoty objeku.
    /// </summary>
    /// <typeparam name="T">Typ hodnoty, ktorá je načítaná v odmiestneho formátu.</typeparam>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    /// <param name="value">Hodnota.</param>
    public static bool TryGetValue<T>(this SerializationInfo self, string name, [NotNullWhen(true)] out object? value)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        // Contains is checked first because SerializationInfo.GetValue throws for a missing name,
        // and the Try pattern has to return false instead.
        if (self.Contains(name))
        {
            // The null-forgiving operator backs up the NotNullWhen(true) promise. An entry that
            // was stored with a null value would still come out as null here.
            value = self.GetValue(name, typeof(T))!;
            return true;
        }

        value = default;
        return false;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje načítanie hodnoty objeku.
    /// </summary>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    /// <param name="type">Typ.</param>
    /// <param name="value">Hodnota.</param>
    public static bool TryGetValue(this SerializationInfo self, string name, Type type, [NotNullWhen(true)] out object? value)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        if (self.Contains(name))
        {
            value = self.GetValue(name, type)!;
            return true;
        }

        value = default;
        return false;
    }

    /// <summary>
    /// Predstavuje extension metódu objektu <see cref="SerializationInfo"/>, ktorá umožňuje určiť či existuje záznam v serializačnom objekte.
    /// </summary>
    /// <param name="self">Inštancia objektu <see cref="SerializationInfo"/>.</param>
    /// <param name="name">Názov.</param>
    /// <remarks>
    /// Metóda porovnáva názvy záznamov v <see cref="SerializationInfo"/> pomocou <see cref="StringComparer.Ordinal"/>.
    /// </remarks>
    private static bool Contains(this SerializationInfo self, string name)
    {
        // A linear scan over all entries on every lookup. SerializationInfo offers no existence
        // check, so each Try read costs time proportional to the number of entries.
        SerializationInfoEnumerator enumerator = self.GetEnumerator();

        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            // Names match by exact ordinal comparison, so "Name" and "name" are different entries.
            if (StringComparer.Ordinal.Equals(entry.Name, name))
            {
                return true;
            }
        }

        return false;
    }
}
