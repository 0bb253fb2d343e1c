/*
 * Parses and formats a client agent string that names a client, its semantic version and an API
 * version. TryParse tries the current "client/version api" form first and falls back to the older
 * space-separated "client version" form, which implies API version 1.0. In either form the version
 * part must also parse as a semantic version. Parse and the type converter build on TryParse and
 * throw FormatException when it fails.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using CommunityToolkit.Diagnostics;
using Version = SemanticVersioning.Version;

namespace CyroRex.Expose.Net;

[DebuggerDisplay("{Client} {Version} {ApiVersion}")]
[TypeConverter(typeof(ExposeClientAgentTypeConverter))]
public sealed class ExposeClientAgent
{
    /// <summary>
    /// Both parts are runs of non-space characters, so the text must contain exactly one space and
    /// carries no API version.
    /// </summary>
    public const string LegacyFormat = "^((?<client>[^ ]+) (?<version>[^ ]+))$";

    /// <summary>
    /// The API version is optional and must be digits, a dot and digits; when it is absent, its
    /// group yields an empty string.
    /// </summary>
    public const string Format = @"^(?<client>[^/]+)/(?<version>[^ ]+)( (?<apiVersion>\d+\.\d+))?$";

    public ExposeClientAgent(string client, Version version, string apiVersion)
    {
        Guard.IsNotNullOrWhiteSpace(client);
        Guard.IsNotNull(version);
        Guard.IsNotNull(apiVersion);

        Client = client;
        Version = version;
        ApiVersion = apiVersion;
    }

    public string Client { get; }

    public Version Version { get; }

    public string ApiVersion { get; }

    public static bool TryParse(string text, [NotNullWhen(true)] out ExposeClientAgent? result)
    {
        Guard.IsNotNull(text);

        result = null;

        var success = false;
        var client = string.Empty;
        var version = string.Empty;
        var apiVersion = string.Empty;

        // "app/1.2.3 2.1" gives client "app", version "1.2.3" and API version "2.1"; "app/1.2.3"
        // leaves the API version empty.
        if (Regex.Match(text, Format) is { Success: true } v1)
        {
            client = v1.Groups["client"].Value;
            version = v1.Groups["version"].Value;
            apiVersion = v1.Groups["apiVersion"].Value;
            success = true;
        }
        else if (Regex.Match(text, LegacyFormat) is { Success: true } v0)
        {
            client = v0.Groups["client"].Value;
            version = v0.Groups["version"].Value;
            // The legacy form has no API version, so "app 1.2.3" is read as API version 1.0.
            apiVersion = "1.0";
            success = true;
        }

        if (!success)
        {
            return false;
        }

        // Matching a pattern is not enough, since the version group accepts any run of non-space
        // characters.
        if (!Version.TryParse(version, out var v))
        {
            return false;
        }

        result = new ExposeClientAgent(client, v, apiVersion);
        return true;
    }

    public static ExposeClientAgent Parse(string text)
    {
        return TryParse(text, out var result) ? result : throw new FormatException("Invalid agent format");
    }

    public override string ToString()
    {
        // An empty ApiVersion drops the trailing space, so a value parsed without one formats back
        // as "client/version".
        return ApiVersion.Length == 0 ? $"{Client}/{Version}" : $"{Client}/{Version} {ApiVersion}";
    }
}

public sealed class ExposeClientAgentTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        return value switch
        {
            string s => ExposeClientAgent.Parse(s),
            null => null,
            _ => base.ConvertFrom(context, culture, value)
        };
    }
}
