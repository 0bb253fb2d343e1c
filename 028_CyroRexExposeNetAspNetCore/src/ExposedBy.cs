/*
 * Models the exposed-by header as a client name plus a version. It is parsed from text of the form
 * "client version" and written back in the same form by ToString.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.AspNetCore;

/// <summary>
/// Represent the header "x-exposed-by"
/// </summary>
public sealed class ExposedBy
{
    public ExposedBy(string client, Version version)
    {
        Guard.IsNotNullOrWhiteSpace(client);
        Guard.IsNotNull(version);

        Client = client;
        Version = version;
    }

    public string Client { get; }

    public Version Version { get; }

    public static bool TryParse(string text, [NotNullWhen(true)] out ExposedBy? result)
    {
        Guard.IsNotNull(text);

        result = null;

        // Splitting on a single space must give exactly two parts. "cli 1.2.3" parses, but "cli
        // 1.2" has a double space and gives three parts, so it fails, as does any text with no
        // space.
        var values = text.Split(" ");

        if (values.Length != 2)
            return false;

        var client = values[0];

        if (string.IsNullOrWhiteSpace(client))
            return false;

        // Version.TryParse needs at least major and minor parts, so "cli 1" fails and result stays
        // null.
        if (Version.TryParse(values[1], out var version)) 
        { 
            result = new ExposedBy(client, version);
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return Client + " " + Version.ToString();
    }
}
