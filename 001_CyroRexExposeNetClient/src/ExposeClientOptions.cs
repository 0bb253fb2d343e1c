using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client
{
    /// <summary>
    /// Represents the options used by <see cref="ExposeClient"/>.
    /// </summary>
    public sealed class ExposeClientOptions
    {
        /// <summary>
        /// The default Expose Server URL.
        /// </summary>
        public static readonly Uri DefaultUrl = ExposeServer.Default.Url;

        /// <summary>
        /// Null means "not set", so the getter falls back to DefaultUrl.
        /// </summary>
        private Uri? _url;

        /// <summary>
        /// Gets or sets the internal Expose URL.
        /// </summary>
        public Uri Url
        {
            get => _url ?? DefaultUrl;
            // Assigning null is allowed and resets Url to DefaultUrl.
            [param: AllowNull]
            set => _url = value;
        }

        /// <summary>
        /// Gets or sets the internal Expose API credentials.
        /// </summary>
        public UserCredentials? Credentials { get; set; }

        /// <summary>
        /// Gets or sets the web proxy used to communicate with internal Expose.
        /// </summary>
        public IWebProxy? Proxy { get; set; }
    }
}
