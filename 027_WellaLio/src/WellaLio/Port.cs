/*
 * Wraps an int that must lie between 1 and 65535 inclusive. From and the implicit int conversion
 * throw outside that range, TryParse reports it with false, and equality and hashing go by the
 * wrapped number alone.
 */
using System;
using System.Collections.Generic;
using VatRates;

namespace WellaLio;

public readonly struct Port : IEquatable<Port>
{
    public const int MinValue = 1;
    public const int MaxValue = 65535;

    /// <summary>
    /// Only the constructor sets this, and callers reach it only after IsValid passes;
    /// default(Port) still holds 0.
    /// </summary>
    private readonly int value;

    private Port(int value)
    {
        this.value = value;
    }

    public static bool IsValid(int port) => port >= MinValue && port <= MaxValue;

    public static Port From(int port)
    {
        if (!IsValid(port))
            throw new ArgumentOutOfRangeException(nameof(port), $"Invalid port number: {port}");
        return new Port(port);
    }

    /// <summary>
    /// Takes an int, not text, and only range-checks it: TryParse(70000, out p) returns false with
    /// p set to default, whose value is 0.
    /// </summary>
    public static bool TryParse(int port, out Port result)
    {
        if (IsValid(port))
        {
            result = new Port(port);
            return true;
        }
        result = default;
        return false;
    }

    public static implicit operator int(Port p) => p.value;

    public static implicit operator Port(int port) => From(port);

    public override string ToString() => InvariantFormatExtensions.ToInvariantString(value);

    public static bool operator !=(Port left, Port right) => !(left == right);

    public static bool operator ==(Port left, Port right) => left.Equals(right);

    public override int GetHashCode() => EqualityComparer<int>.Default.GetHashCode(value);

    public override bool Equals(object obj) => obj is Port && Equals((Port)obj);

    public bool Equals(Port other) => EqualityComparer<int>.Default.Equals(value, other.value);
}
