/*
 * Input for a share command: the URL to share, the requested subdomains, an optional server host,
 * auth token and router, an item bag, and reconnect, keep-alive and response-timeout settings.
 * Defaults are public static fields, and the reconnect policy falls back to its default whenever
 * none was given.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Client.Routing;
using CyroRex.WebSockets;

namespace CyroRex.Expose.Net.Client.Commands.Share
{
    public sealed class ShareCommandArgs
    {
        /// <summary>
        /// Retries without limit, and RetryPolicy.Infinite receives delays of 1, 5 and 15 seconds.
        /// </summary>
        public static readonly RetryPolicy DefaultReconnectPolicy
            = RetryPolicy.Infinite(
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(15));

        public static readonly TimeSpan DefaultKeepAliveInterval
            = TimeSpan.FromSeconds(60);

        public static readonly TimeSpan DefaultResponseTimeout
            = TimeSpan.FromSeconds(5);


        private readonly RetryPolicy? _retryPolicy;


        public ShareCommandArgs(
            Uri sharedUrl,
            IReadOnlyList<string> subdomains,
            string? serverHost = default,
            string? authToken = default,
            IDictionary<string, object?>? items = default)
        {
            // Throws when sharedUrl is null, before any property is set.
            Guard.IsNotNull(sharedUrl);

            SharedUrl   = sharedUrl;
            Subdomains  = subdomains;
            ServerHost  = serverHost;
            AuthToken   = authToken;
            
            // Copies the items into a case-sensitive dictionary, so later changes to the caller's
            // dictionary do not reach it; null yields an empty bag.
            Items       = new Dictionary<string, object?>(items ?? Enumerable.Empty<KeyValuePair<string, object?>>(), StringComparer.Ordinal);
        }


        public string? AuthToken { get; init; }

        public Uri SharedUrl { get; init; }

        public IExposeRouter? Router { get; init; }

        /// <summary>
        /// Represents the list of subdomains to use for the client connection.
        /// </summary>
        public IReadOnlyList<string> Subdomains { get; init; }

        public string? ServerHost { get; init; }

        public IDictionary<string, object?> Items { get; }

        public RetryPolicy ReconnectPolicy
        {
            // An unset or null value reads as DefaultReconnectPolicy.
            get => _retryPolicy ?? DefaultReconnectPolicy;
            [param: AllowNull]
            init => _retryPolicy = value;
        }

        public TimeSpan KeepAliveInterval { get; init; } = DefaultKeepAliveInterval;

        public TimeSpan ResponseTimeout { get; init; } = DefaultResponseTimeout;
    }
}
