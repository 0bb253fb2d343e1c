namespace App.Faults
{
    using System;
    using System.Net.Http;
    using System.IO;
    using System.ServiceModel;
    using System.Net;

    /// <summary>
    /// Plain request factory.
    /// </summary>
    internal class RequestFactory : RequestFactoryBase
    {
        /// <inheritdoc/>
        public IWebRequest CreateRequest(string uri)
        {
            // WebRequest.Create parses the string itself and throws UriFormatException on a
            // malformed URI. The cast needs an http or https scheme.
            return new HttpWebRequestAdapter((HttpWebRequest)WebRequest.Create(uri));
        }

        /// <summary>
        /// Creates and initializes an <see cref="IWebRequest"/> instance.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>The <see cref="IWebRequest"/> instance.</returns>
        public IWebRequest CreateRequest(Uri uri)
        {
            // No credentials or certificates are attached here, unlike the other factories.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            return new HttpWebRequestAdapter(request);
        }
    }
}
