/*
 * Case-insensitive value type for transport names, with a registry of known values filled by the
 * LongPolling and WebSocket properties. Parse finds a name in that registry through Find, and the
 * TypeConverter sends string input to Parse. The implicit conversion from string builds a value
 * for any non-empty name without checking the registry, so values that aren't registered can
 * exist. Equality, hashing and lookup all compare names with OrdinalIgnoreCase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

[TypeConverter(typeof(ExposeTransportTypeConverter))]
public readonly struct ExposeTransportType : IEquatable<ExposeTransportType> {
    private ExposeTransportType(string name) {
        Guard.IsNotNullOrEmpty(name);

        Name = name;
    }

    public string Name { get; }

    public override int GetHashCode() {
        var hashCode = new HashCode();

        hashCode.Add(Name, NameComparer);

        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj) {
        if (obj is ExposeTransportType other) {
            return Equals(other);
        }

        return false;
    }

    public bool Equals(ExposeTransportType other) {
        return Equals(this, other);
    }

    public static bool Equals(ExposeTransportType first, ExposeTransportType second) {
        return NameComparer.Equals(first.Name, second.Name);
    }

    public static bool operator ==(ExposeTransportType first, ExposeTransportType second) {
        return Equals(first, second);
    }

    public static bool operator !=(ExposeTransportType first, ExposeTransportType second) {
        return !(first == second);
    }

    /// <summary>
    /// Any non-empty name converts, whether it is registered or not; a null or empty name throws
    /// from the constructor guard.
    /// </summary>
    public static implicit operator ExposeTransportType(string name) {
        return new ExposeTransportType(name);
    }

    public static implicit operator string(ExposeTransportType server) {
        return server.Name;
    }

    public static ExposeTransportType FromString(string name) {
        return Parse(name);
    }

    public static ExposeTransportType Parse(string name) {
        // Matching ignores case, so "WebSocket" parses to the registered websocket entry.
        var found = Find(i => NameComparer.Equals(i.Name, name));

        if (found is null) {
            throw new FormatException("Neplatný kľúč alebo URL adresa servera.");
        }

        return found.GetValueOrDefault();
    }

    private static readonly ISet<ExposeTransportType> Items = new HashSet<ExposeTransportType>();

    private static readonly StringComparer NameComparer = StringComparer.OrdinalIgnoreCase;

    private static ExposeTransportType? Find(Func<ExposeTransportType, bool> predicate) {
        Guard.IsNotNull(predicate);

        ExposeTransportType found;

        lock (Items) {
            found = Items.FirstOrDefault(predicate);
        }

        // FirstOrDefault yields a default value with a null Name when nothing matches. The ==
        // comparison treats that as not found, since NameComparer sees two nulls as equal and a
        // registered name is never null.
        return found == default ? null : found;
    }

    public override string ToString() {
        return Name;
    }

    public static IReadOnlyList<ExposeTransportType> GetAll() {
        lock (Items) {
            // Returns a copy taken under the lock, so later additions don't affect it.
            return Items.ToList();
        }
    }

    /// <summary>
    /// These initializers come after Items and NameComparer in textual order, which Add needs
    /// because the set hashes through NameComparer.
    /// </summary>
    public static ExposeTransportType LongPolling { get; } = Add("longpolling");

    public static ExposeTransportType WebSocket { get; } = Add("websocket");

    private static ExposeTransportType Add(string name) {
        var item = new ExposeTransportType(name);
        lock (Items) {
            Items.Add(item);
        }

        return item;
    }
}

public sealed class ExposeTransportTypeConverter : TypeConverter {
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) {
        return sourceType == typeof(string) || sourceType == typeof(Uri);
    }

    public override object? ConvertFrom(
        ITypeDescriptorContext? context,
        System.Globalization.CultureInfo? culture,
        object? value
    ) {
        return value switch {
            string text => ExposeTransportType.Parse(text),
            null => null,
            _ => base.ConvertFrom(context, culture, value),
        };
    }
}
