namespace App.Faults
{
    using System;
    using System.Net;
    using System.IO;
    using System.ServiceModel;

    /// <summary>
    /// Request factory using basic authentication.
    /// </summary>
    internal class BasicAuthRequestFactory : RequestFactoryBase
    {
        /// <summary>
        /// Certificate.
        /// </summary>
        private readonly string certificate;
        /// <summary>
        /// Key.
        /// </summary>
        private readonly string key;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicAuthRequestFactory"/> class.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <param name="key">The key.</param>
        public BasicAuthRequestFactory(string certificate, string key)
        {
            this.certificate = certificate;
            this.key = key;
        }

        /// <inheritdoc/>
        public IWebRequest CreateRequest(string uri)
        {
            // new Uri throws UriFormatException on a malformed or relative string, before any
            // request or header is built.
            return CreateRequest(new Uri(uri));
        }

        /// <summary>
        /// Creates the and initialize.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>An <see cref="IWebRequest"/> instance.</returns>
        public IWebRequest CreateRequest(Uri uri)
        {
            // The cast assumes an http or https URI; any other scheme yields a different
            // WebRequest type, and the cast then throws InvalidCastException.
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(uri);

            // Credentials are the certificate and key joined by a colon, ASCII-encoded, then
            // Base64-encoded: "a" and "b" give "a:b", sent as "Basic YTpi". Non-ASCII characters
            // become '?'.
            string authHeader = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(this.certificate + ":" + this.key));
            request.Headers.Add("Authorization", "Basic " + authHeader);

            return new HttpWebRequestAdapter(request);
        }
    }
}
