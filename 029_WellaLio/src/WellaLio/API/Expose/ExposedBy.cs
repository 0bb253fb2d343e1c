/*
 * Parses and holds a space-separated "client version" pair such as "cli 1.2.3", which
 * TryGetExposedBy reads from a header. The constructor rejects a blank client or a null version,
 * and ToString writes the pair back in the same form.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Expose;

internal sealed class ExposedBy
{
    public ExposedBy(string client, Version version)
    {
        Guard.IsNotNullOrWhiteSpace(client, nameof(client));
        Guard.IsNotNull(version, nameof(version));

        Client = client;
        Version = version;
    }

    public string Client { get; }
    public Version Version { get; }

    public static bool TryParse(string text, [NotNullWhen(true)] out ExposedBy? result)
    {
        Guard.IsNotNull(text, nameof(text));

        result = null;

        // Splitting on single spaces means "cli 1.2" gives two parts, but "cli  1.2" (double
        // space) or a client containing a space gives three parts and fails.
        string[] parts = text.Split(" ");
        if (parts.Length != 2)
        {
            return false;
        }

        string client = parts[0];
        // An empty client part returns false rather than reaching the constructor's guard.
        if (!string.IsNullOrWhiteSpace(client) && Version.TryParse(parts[1], out Version? version))
        {
            result = new(client, version);
            return true;
        }

        return false;
    }

    public override string ToString()
        => $"{Client} {Version}";
}
