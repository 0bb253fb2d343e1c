/*
 * Turns a server HTTP or HTTPS URI into a WebSocket URI and lets callers set the path and add
 * query parameters fluently before calling Build. The scheme is chosen once, in the constructor.
 * The query is built up as a QueryString kept apart from the UriBuilder, and only Build writes it
 * into the builder.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CyroRex.Expose.Net.Client;

public sealed class SocketUriBuilder
{
    private readonly UriBuilder _uriBuilder;
    private QueryString _queryString;

    private SocketUriBuilder(Uri uri)
    {
        _uriBuilder = new UriBuilder(uri);

        if (uri.Scheme == Uri.UriSchemeHttps || 
            uri.Port == 443)
        {
            _uriBuilder.Scheme = Uri.UriSchemeWss;
        }
        else
        {
            _uriBuilder.Scheme = Uri.UriSchemeWs;
        }

        // Query parameters already on the server URI are kept, and new ones are appended after
        // them.
        _queryString = QueryString.FromUriComponent(uri.Query);
    }

    public SocketUriBuilder WithPath(string path)
    {
        _uriBuilder.Path = path;
        return this;
    }

    public SocketUriBuilder WithQueryParameter(string key, string? value)
    {
        // A null value skips the parameter entirely, so the key is not added either.
        if (value is not null) _queryString = _queryString.Add(key, value);
        return this;
    }

    public SocketUriBuilder WithQueryParameters(NameValueCollection? parameters)
    {
        if (parameters is null) return this;

        var queryCollection = new List<KeyValuePair<string, string>>();
        foreach (var key in parameters.AllKeys)
        {
            if (key is null) continue;

            // Each value of a multi-valued key becomes its own key=value pair, and a key with no
            // values adds nothing.
            queryCollection.AddRange((parameters.GetValues(key) ?? Enumerable.Empty<string>())
                                               .Select(value => new KeyValuePair<string, string>(key, value)));
        }

        _queryString = _queryString.Add(QueryString.Create(queryCollection));
        return this;
    }

    public Uri Build()
    {
        var queryString = _queryString.ToUriComponent();
        // Build can be called more than once, and each call writes the query accumulated so far.
        _uriBuilder.Query = queryString;
        return _uriBuilder.Uri;
    }

    public static SocketUriBuilder From(Uri serverUri)
    {
        return new SocketUriBuilder(serverUri);
    }
}
