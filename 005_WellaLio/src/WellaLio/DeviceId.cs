/*
 * Immutable device identifier made of a version from 1 to 999 and a value of 1 to 60 characters,
 * written as version, colon, value. The constructor validates both parts and stores the string
 * form ahead of time. Parse and TryParse read that same form back. Equality, hashing and the
 * nested comparer all compare Version together with Value ordinally.
 */
using System.Globalization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace WellaLio;

[DebuggerDisplay("{_string}")]
public sealed class DeviceId
{
    internal const int MinValueLength = 1;
    internal const int MaxValueLength = 60;
    internal const int MinVersion = 1;
    internal const int MaxVersion = 999;
    internal const int MinVersionLength = 1;
    internal const int MaxVersionLength = 3;
    /// <summary>
    /// MinLength is 1+1+1=3 and MaxLength is 3+1+60=64; for example, "1:a" is the shortest form and
    /// a three-digit version with a 60-character value is the longest.
    /// </summary>
    public const int MinLength = MinVersionLength + SeparatorLength + MinValueLength;
    public const int MaxLength = MaxVersionLength + SeparatorLength + MaxValueLength;
    internal const char Separator = ':';
    internal const int SeparatorLength = 1;

    /// <summary>
    ///     Gets <see cref="StringComparer"/> suitable for <see cref="DeviceId"/> object comparison.
    /// </summary>
    public static StringComparer Comparer { get; } = StringComparer.Ordinal;

    /// <summary>
    ///     Gets <see cref="IEqualityComparer{T}"/> suitable for <see cref="DeviceId"/> object comparison.
    /// </summary>
    public static IEqualityComparer<DeviceId> EqualityComparer { get; } = new DeviceIdEqualityComparer();

    private readonly string _string;

    /// <summary>
	///     Initializes a new instance of <see cref="DeviceId"/>.
	/// </summary>
	public DeviceId(string value, short version)
    {
	    Guard.IsNotNull(value, nameof(value));
	    // The version range is checked before the value length, so a bad version is reported first
	    // even when the value is also empty.
	    Guard.IsBetweenOrEqualTo((int)version, MinVersion, MaxVersion, nameof(version));

	    // The version is never negative, so ToString gives plain digits here, which matches the
	    // digits-only form that TryParse accepts.
	    var versionString = version.ToString();
	    var s = $"{versionString}{Separator}{value}";

        var len = value.Length;
	    // The value's own length has to be checked, because an empty value still passes the
	    // total-length check: "123:" is 4 characters long.
	    if (len < MinValueLength || len > MaxValueLength)
            throw new ArgumentException("Invalid length", nameof(value)); 

        len = s.Length;
        if (len < MinLength || len > MaxLength)
            throw new ArgumentOutOfRangeException(nameof(value));

	    Value = value;
	    Version = version;
	    VersionString = versionString;
	    _string = s;
    }

    /// <summary>
    ///     Device's configurable unique value.
    /// </summary>
    public string Value { get; }

    /// <summary>
    ///     Device's version.
    /// </summary>
    public short Version { get; }

    /// <inheritdoc cref="Version"/> as <see cref="string"/>.
    public string VersionString { get; }

    /// <summary>
    ///     Parses the device id from string.
    /// </summary>
    /// <exception cref="FormatException"><paramref name="s"/> is not a valid device id.</exception>
    public static DeviceId Parse(string s)
    {
	    Guard.IsNotNull(s, nameof(s));

        return Parse(s.AsSpan());
    }

    /// <summary>
    ///     Parses the device id from string.
    /// </summary>
    /// <exception cref="FormatException"><paramref name="s"/> is not a valid device id.</exception>
    public static DeviceId Parse(ReadOnlySpan<char> s)
    {
	    if (!TryParse(s, out var version))
		    throw new FormatException("The input is not a valid DeviceId.");

	    return version;
    }

    /// <summary>
    ///     Attempts to parse <see cref="DeviceId"/> from a string.
    /// </summary>
    public static bool TryParse([NotNullWhen(true)] string? s, [MaybeNullWhen(false)] out DeviceId result)
    {
        return TryParse(s.AsSpan(), out result);
    }

    /// <summary>
    ///     Attempts to parse <see cref="DeviceId"/> from a character span.
    /// </summary>
    public static bool TryParse(ReadOnlySpan<char> s, [NotNullWhen(true)] out DeviceId? result)
    {
	    result = default;

        // IndexOf finds the first colon, so the value may itself contain colons; for example,
        // "2:a:b" gives version 2 and value "a:b".
        var separatorIndex = s.IndexOf(Separator);
        if (separatorIndex < 0)
            return false;

        var versionSpan = s[..separatorIndex];
        var valueSpan = s[(separatorIndex + 1)..];

        if (versionSpan.Length is < MinVersionLength or > MaxVersionLength)
            return false;

        // Leading zeros are refused, so "01:x" fails, and each id has exactly one text form, the
        // one ToString produces.
        if (versionSpan.Length > 1 && versionSpan[0] == '0')
            return false;
        // NumberStyles.None rejects signs, whitespace and thousands separators, so only plain
        // digits parse.
        if (!short.TryParse(versionSpan, NumberStyles.None, CultureInfo.InvariantCulture, out var version))
            return false;

        if (version is < MinVersion or > MaxVersion)
            return false;

        if (valueSpan.Length is < MinValueLength or > MaxValueLength)
            return false;

        if (s.Length > MaxLength)
            return false;

        // Every range was tested above, so the constructor's repeated checks pass here; the value
        // span is copied into a new string.
        result = new DeviceId(valueSpan.ToString(), version);
        return true;
    }

    public bool Equals(DeviceId? other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // VersionString and the stored string are derived from Version and Value, so comparing
        // these two is enough.
        return Version == other.Version && Comparer.Equals(Value, other.Value);
    }

    public override bool Equals(object? obj)
    {
        return obj is DeviceId other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Hashing uses the same ordinal comparer as Equals, so ids that compare equal also hash
        // alike.
        return HashCode.Combine(Version, Comparer.GetHashCode(Value));
    }

    public static bool operator ==(DeviceId? left, DeviceId? right)
    {
        if (left is not null)
	        return left.Equals(right);

        // Two nulls count as equal, while null against a non-null id does not.
        return right is null;
    }

    public static bool operator !=(DeviceId? left, DeviceId? right)
    {
        return !(left == right);
    }

    public override string ToString() => _string;

    private sealed class DeviceIdEqualityComparer : IEqualityComparer<DeviceId>
    {
        public bool Equals(DeviceId? x, DeviceId? y)
        {
            // ReferenceEquals also treats two nulls as equal before the null check below runs.
            if (ReferenceEquals(x, y))
	            return true;

            if (x is null || y is null)
		        return false;

            return x.Equals(y);
        }

        public int GetHashCode(DeviceId obj)
        {
            return obj.GetHashCode();
        }
    }
}
