/*
 * Identifies an Expose server by an optional key, an optional name and a required absolute URL,
 * backed by a process-wide registry. Equality compares the key case-insensitively and the name
 * ordinally. Parsing, Uri conversion and ToString resolve to a registered entry when one matches,
 * and otherwise use a server built from the URL alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client;

[TypeConverter(typeof(ExposeServerTypeConverter))]
public readonly struct ExposeServer : IEquatable<ExposeServer>
{
    /// <summary>
    /// Must stay above Default: static initializers run in text order, and Default's initializer
    /// adds to this set.
    /// </summary>
    private static readonly ISet<ExposeServer> Items = new HashSet<ExposeServer>();

    public ExposeServer(string? key, string? name, Uri url)
    {
        Guard.IsNotNull(url);

        if (!url.IsAbsoluteUri)
        {
            throw new ArgumentException($"Expecting absolute URL.", nameof(url));
        }

        Key = key;
        Name = name;
        Url = url;
    }

    public string? Key { get; }

    public string? Name { get; }

    public Uri Url { get; }

    public override int GetHashCode()
    {
        var hashCode = new HashCode();

        hashCode.Add(Key, StringComparer.OrdinalIgnoreCase);
        hashCode.Add(Name, StringComparer.Ordinal);
        hashCode.Add(Url);

        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        if (obj is ExposeServer other)
        {
            return Equals(other);
        }

        return false;
    }

    public bool Equals(ExposeServer other)
    {
        return Equals(this, other);
    }

    public static bool Equals(ExposeServer first, ExposeServer second)
    {
        return StringComparer.OrdinalIgnoreCase.Equals(first.Key, second.Key)
            && StringComparer.Ordinal.Equals(first.Name, second.Name)
            && first.Url == second.Url;
    }

    public static bool operator ==(ExposeServer first, ExposeServer second)
    {
        return Equals(first, second);
    }

    public static bool operator !=(ExposeServer first, ExposeServer second)
    {
        return !(first == second);
    }

    [return: NotNullIfNotNull("server")]
    public static implicit operator Uri?(ExposeServer? server)
    {
        return server?.Url;
    }

    public static implicit operator Uri(ExposeServer server)
    {
        return server.Url;
    }

    public static implicit operator ExposeServer(Uri uri)
    {
        return FromUri(uri);
    }

    /// <summary>
    /// Returns the registered server with an equal Url when there is one, so FromUri(Default.Url)
    /// yields Default with its key and name. Otherwise it returns a keyless server that is not
    /// added to the registry.
    /// </summary>
    public static ExposeServer FromUri(Uri uri)
    {
        Guard.IsNotNull(uri);

        var server = FindByUri(uri);
        if (server == null)
        {
            server = new ExposeServer(null, null, uri);
        }

        return server.Value;
    }

    /// <summary>
    /// The text is tried as a key first, then as an absolute URL. For example, "DEFAULT" yields
    /// Default, an unregistered absolute URL yields a keyless server, and null or relative text
    /// throws FormatException.
    /// </summary>
    public static ExposeServer Parse(string value)
    {
        var server = value is null ? null : FindByKey(value);

        if (server == null && Uri.TryCreate(value, UriKind.Absolute, out var url))
        {
            server = FindByUri(url) ?? FromUri(url);
        }

        if (server is not null)
        {
            return server.Value;
        }

        throw new FormatException("Neplatný kľúč alebo URL adresa servera.");
    }

    private static ExposeServer? Find(Func<ExposeServer, bool> predicate)
    {
        Guard.IsNotNull(predicate);

        ExposeServer result;

        lock (Items)
        {
            result = Items.FirstOrDefault(predicate);

            // With no match, FirstOrDefault gives the default struct, whose Url is null; the
            // constructor never allows that, so it only means "not found".
            return result == default
                ? null
                : result;
        }
    }

    private static ExposeServer? FindByKey(string key)
    {
        return Find(i => StringComparer.OrdinalIgnoreCase.Equals(i.Key, key));
    }

    private static ExposeServer? FindByUri(Uri url)
    {
        return Find(i => i.Url == url);
    }

    public override string ToString()
    {
        // The key is printed only while it is registered, so the text parses back to that entry;
        // otherwise the URL is printed as originally written.
        return Key != null && FindByKey(Key) != null
            ? Key
            : Url.OriginalString;
    }

    public static IReadOnlyList<ExposeServer> GetAll()
    {
        lock (Items)
        {
            return Items.ToList();
        }
    }

    private static ExposeServer Add(string? key, string name, Uri uri)
    {
        var server = new ExposeServer(key, name, uri);

        lock (Items)
        {
            Items.Add(server);
        }

        return server;
    }

    public static ExposeServer Default { get; } = Add("default", "Central Europe (Falkenstein)", new Uri("https://expose.example"));
}
