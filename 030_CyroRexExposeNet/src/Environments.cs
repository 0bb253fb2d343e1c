/*
 * Case-insensitive value type for environment names, with a registry of known values filled by the
 * static Playground and Production properties through GetOrAdd. Parse and TryParse look a name up
 * in that registry, and the TypeConverter sends string input to Parse. Equality and hashing ignore
 * case, but Find compares ordinally, so "Production" equals Production yet fails to parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

[DebuggerDisplay("{Value}")]
[TypeConverter(typeof(EnvironmentTypeConverter))]
public readonly struct Environment : IEquatable<Environment> {
    /// <summary>
    /// Used by both Equals and GetHashCode, so values that are equal under it also hash the same.
    /// </summary>
    private static readonly StringComparer ValueEqualityComparer = StringComparer.OrdinalIgnoreCase;

    private Environment(string value) {
        Guard.IsNotNullOrWhiteSpace(value);

        Value = value;
    }

    public string Value { get; }

    /// <summary>
    /// Shared registry guarded by locking on the set itself. It relies on the struct's
    /// case-insensitive equality, so a name that differs from an existing one only in case is not
    /// added again.
    /// </summary>
    private static readonly ISet<Environment> Values = new HashSet<Environment>();

    /// <summary>
    /// Returns the new instance even when an equal value is already registered, because HashSet.Add
    /// keeps the existing entry.
    /// </summary>
    private static Environment GetOrAdd(string value) {
        var item = new Environment(value);
        lock (Values) {
            Values.Add(item);
        }

        return item;
    }

    public static bool TryParse(string value, out Environment result) {
        // Taking this lock again inside Find is allowed because Monitor locks are reentrant on the
        // same thread.
        lock (Values) {
            var found = Find(value);

            if (found.HasValue) {
                result = found.Value;
                return true;
            }

            result = default;
            return false;
        }
    }

    public static Environment Parse(string value) {
        Guard.IsNotNull(value);

        var found = Find(value);
        if (!found.HasValue) {
            throw new FormatException("Neplatná hodnota prostredia.");
        }

        return found.GetValueOrDefault();
    }

    private static Environment? Find(string value) {
        lock (Values) {
            foreach (var environment in Values) {
                if (StringComparer.Ordinal.Equals(value, environment.Value)) {
                    return environment;
                }
            }
        }

        return null;
    }

    public static IEnumerable<Environment> GetValues() {
        lock (Values) {
            // Copies the set under the lock so callers can enumerate the result without holding
            // it.
            return Values.ToList();
        }
    }

    public override int GetHashCode() {
        var hashCode = new HashCode();

        hashCode.Add(Value, ValueEqualityComparer);

        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj) {
        if (obj is Environment other) {
            return Equals(other);
        }

        return false;
    }

    public bool Equals(Environment other) {
        return Equals(this, other);
    }

    public static bool Equals(Environment left, Environment right) {
        return ValueEqualityComparer.Equals(left.Value, right.Value);
    }

    public static bool operator ==(Environment left, Environment right) {
        return Equals(left, right);
    }

    public static bool operator !=(Environment left, Environment right) {
        return !Equals(left, right);
    }

    public static implicit operator string(Environment direction) {
        return direction.Value;
    }

    public override string ToString() {
        return Value;
    }

    /// <summary>
    /// Static initializers run in textual order, so Values already exists when these calls register
    /// the names, and the first read of Values by Parse or GetValues triggers that initialization.
    /// </summary>
    public static Environment Playground { get; } = GetOrAdd("playground");

    public static Environment Production { get; } = GetOrAdd("production");
}

public sealed class EnvironmentTypeConverter : TypeConverter {
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) {
        return sourceType == typeof(string);
    }

    public override object? ConvertFrom(
        ITypeDescriptorContext? context,
        System.Globalization.CultureInfo? culture,
        object? value
    ) {
        // A null value passes through as null, and other source types go to the base conversion,
        // which throws NotSupportedException.
        return value switch {
            string text => Environment.Parse(text),
            null => null,
            _ => base.ConvertFrom(context, culture, value),
        };
    }
}
