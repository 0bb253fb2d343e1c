/*
 * Value type for one subdomain label that holds either a name matching NameRegex or the empty
 * default. The constructor validates and throws on a bad name. FromString and the string
 * conversion map null or "" to Empty, and TryParse reports failure instead of throwing. Equality
 * and hashing both go through the case-insensitive Comparer, so the type behaves consistently as a
 * set or dictionary key.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace CyroRex.Expose.Net.Subdomains;

[TypeConverter(typeof(SubdomainNameTypeConverter))]
public readonly struct SubdomainName : IEquatable<SubdomainName>
{
    public const int MinLength = 1;
    public const int MaxLength = 63;
    /// <summary>
    /// The pattern allows lowercase ASCII letters, digits, hyphen and underscore, 1 to 63
    /// characters, not starting or ending with a hyphen or underscore. "my-app" matches, while
    /// "-app", "app_" and "App" do not, since the regex is case-sensitive.
    /// </summary>
    public static readonly string NameFormat = @"^(?![_-])[a-z0-9-_]{" + MinLength + "," + MaxLength + @"}(?<![_-])\z";

    public static readonly Regex NameRegex = new(NameFormat);
    public static readonly StringComparer Comparer = StringComparer.OrdinalIgnoreCase;
    public static readonly SubdomainName Empty = default;

    private readonly string _value;
    /// <summary>
    /// This is false only for default instances, because the constructor always sets it. It is what
    /// separates Empty from a real name.
    /// </summary>
    private readonly bool _hasValue;

    public SubdomainName(string name)
    {
        if (!IsValid(name))
        {
            throw new FormatException("Invalid subdomain name.");
        }

        _value = name;
        _hasValue = true;
    }

    public string Value => IsEmpty ? string.Empty : _value;

    [MemberNotNullWhen(false, nameof(_value))]
    public bool IsEmpty => !_hasValue;

    public static bool IsValid(string? name)
    {
        return name is not null && NameRegex.IsMatch(name);
    }

    public static implicit operator string(SubdomainName name) => name.Value;

    [return: NotNullIfNotNull("name")]
    public static implicit operator string?(SubdomainName? name) => name?.Value;

    /// <summary>
    /// This throws FormatException for a non-empty invalid string. Use TryParse to test input
    /// without an exception.
    /// </summary>
    public static implicit operator SubdomainName(string? name) => FromString(name);

    public static bool TryParse(string? name, out SubdomainName subdomainName)
    {
        if (IsValid(name))
        {
            subdomainName = new SubdomainName(name!);
            return true;
        }

        subdomainName = Empty;
        return false;
    }

    public static SubdomainName FromString(string? name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return Empty;
        }

        return new SubdomainName(name!);
    }

    public override string ToString() => Value;
    public override int GetHashCode() => Comparer.GetHashCode(Value);

    public override bool Equals(object? obj) => obj is SubdomainName and var i ? Equals(i) : false;

    public bool Equals(SubdomainName other) => Equals(this, other);

    public static bool Equals(SubdomainName left, SubdomainName right) =>
        Comparer.Equals(left.Value, right.Value);

    public static bool operator ==(SubdomainName left, SubdomainName right) => left.Equals(right);
    public static bool operator !=(SubdomainName left, SubdomainName right) => !(left == right);
}
