/*
 * Represents a target server as an immutable value made of an optional key, an optional name and
 * an absolute URL, together with a lock-guarded static registry holding V1 and V2. FromUri and
 * Parse look input up in the registry first, by key case-insensitively or by URL equality, and
 * otherwise wrap the URL in an unnamed server. Equality compares keys case-insensitively, names
 * ordinally and URLs with ==, and GetHashCode uses the same comparers so equal values hash alike.
 * Implicit conversions to and from Uri let the struct stand wherever a URL is expected.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Expose.Net;

[DebuggerDisplay("{Key} ({Name})")]
[TypeConverter(typeof(ExposeServerTypeConverter))]
public readonly struct ExposeServer : IEquatable<ExposeServer>
{
    /// <summary>
    /// Because keys compare case-insensitively, "V2-ND" finds V2; names must match exactly.
    /// </summary>
    internal static readonly StringComparer KeyComparer = StringComparer.OrdinalIgnoreCase;
    internal static readonly StringComparer NameComparer = StringComparer.Ordinal;

    public ExposeServer(Uri url)
        : this(null, null, url)
    {
    }

    private ExposeServer(string? key, string? name, Uri url)
    {
        Guard.IsNotNull(url);

        if (!url.IsAbsoluteUri)
        {
            throw new ArgumentException("Expecting absolute URL.", nameof(url));
        }

        Key = key;
        Name = name;
        Url = url;
    }

    public string? Key { get; }

    public string? Name { get; }

    public Uri Url { get; }

    public static ExposeServer Default => V2;

    /// <summary>
    /// Declared above V1 and V2 so it is initialized before their Add calls run, because static
    /// field initializers run in textual order.
    /// </summary>
    private static readonly ISet<ExposeServer> Items = new HashSet<ExposeServer>();

    /// <summary>
    /// Both entries are registered during type initialization. Add is private and called only here,
    /// so the registry holds exactly these two entries.
    /// </summary>
    public static ExposeServer V1 { get; } = Add("v1-nd", "Expose 1", new Uri("https://legacy-server.example"));
    public static ExposeServer V2 { get; } = Add("v2-nd", "Expose 2", new Uri("https://server.example"));

    public override int GetHashCode()
    {
        var hashCode = new HashCode();

        hashCode.Add(Key, KeyComparer);
        hashCode.Add(Name, NameComparer);
        hashCode.Add(Url);

        return hashCode.ToHashCode();
    }

    public override bool Equals([NotNullWhen(true)] object? obj)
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
        return KeyComparer.Equals(first.Key, second.Key)
            && NameComparer.Equals(first.Name, second.Name)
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

    public static ExposeServer FromUri(Uri uri)
    {
        Guard.IsNotNull(uri);

        // A URL equal to a registered one returns that entry with its key and name, so
        // FromUri(V2.Url) equals V2 while new ExposeServer(V2.Url) does not, because its key is
        // null.
        return FindByUri(uri) ?? new ExposeServer(null, null, uri);
    }

    public static ExposeServer Parse(string value)
    {
        // A matching key takes priority over URL parsing. A null value, or a string that is
        // neither a registered key nor an absolute URI, ends in FormatException.
        var result = value is null ? null : FindByKey(value);
        if (result is null && Uri.TryCreate(value, UriKind.Absolute, out var uri))
        {
            result = FindByUri(uri) ?? FromUri(uri);
        }

        return result ?? throw new FormatException("Neplatný kľúč alebo URL adresa servera.");
    }

    private static ExposeServer? Find(Func<ExposeServer, bool> predicate)
    {
        Guard.IsNotNull(predicate);

        lock (Items)
        {
            var result = Items.FirstOrDefault(predicate);

            // FirstOrDefault returns default(ExposeServer) when nothing matches, and that is
            // mapped to null. No registered entry can equal it, because every constructed value
            // has a non-null Url.
            return result != default ? result : null;
        }
    }

    private static ExposeServer? FindByKey(string key)
    {
        return Find(i => KeyComparer.Equals(i.Key, key));
    }

    private static ExposeServer? FindByUri(Uri url)
    {
        return Find(i => i.Url == url);
    }

    public override string ToString()
    {
        // A registered server prints as its key, for example "v2-nd"; any other server prints its
        // URL as originally written.
        return Key is not null && FindByKey(Key) is not null
            ? Key
            : Url.OriginalString;
    }

    public static IReadOnlyList<ExposeServer> GetAll()
    {
        lock (Items)
        {
            // Returns a snapshot list taken under the lock; later registry changes do not affect
            // it.
            return Items.ToList();
        }
    }

    private static ExposeServer Add(string key, string name, Uri uri)
    {
        var item = new ExposeServer(key, name, uri);

        lock (Items)
        {
            Items.Add(item);
        }

        return item;
    }
}
