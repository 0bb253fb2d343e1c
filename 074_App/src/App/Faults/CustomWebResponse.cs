namespace App.Faults
{
    using System;
    using System.Net;
    using System.IO;

    /// <summary>
    /// Internal Xml web response.
    /// </summary>
    internal class CustomWebResponse : WebResponse, IWebResponse
    {
        #region Fields

        /// <summary>
        /// Response stream.
        /// </summary>
        private Stream responseStream;

        /// <summary>
        /// Cookies.
        /// </summary>
        private CookieCollection cookies;

        /// <summary>
        /// Method.
        /// </summary>
        private string method;

        /// <summary>
        /// Content type.
        /// </summary>
        private string contentType;

        /// <summary>
        /// Content length.
        /// </summary>
        private long contentLength;

        /// <summary>
        /// Location.
        /// </summary>
        private string location;

        /// <summary>
        /// Content encoding.
        /// </summary>
        private string contentEncoding;

        /// <summary>
        /// Last modified.
        /// </summary>
        private DateTime lastModified;

        /// <summary>
        /// Status code.
        /// </summary>
        private HttpStatusCode statusCode;

        /// <summary>
        /// Status description.
        /// </summary>
        private string statusDescription;

        /// <summary>
        /// Protocol version.
        /// </summary>
        private Version protocolVersion;

        /// <summary>
        /// Server.
        /// </summary>
        private string server;
        #endregion

        /// <summary>
        /// Gets or sets the cookies.
        /// </summary>
        public CookieCollection Cookies { get => this.cookies; set => this.cookies = value; }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        public string Method { get => this.method; set => this.method = value; }

        /// <inheritdoc/>
        public override string ContentType { get => this.contentType; set => this.contentType = value; }

        /// <inheritdoc/>
        public override long ContentLength { get => this.contentLength; set => this.contentLength = value; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string Location { get => this.location; set => this.location = value; }

        /// <summary>
        /// Gets or sets the content encoding.
        /// </summary>
        public string ContentEncoding { get => this.contentEncoding; set => this.contentEncoding = value; }

        /// <summary>
        /// Gets or sets the last modified.
        /// </summary>
        public DateTime LastModified { get => this.lastModified; set => this.lastModified = value; }

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        public HttpStatusCode StatusCode { get => this.statusCode; set => this.statusCode = value; }

        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        public string StatusDescription { get => this.statusDescription; set => this.statusDescription = value; }

        /// <summary>
        /// Gets or sets the protocol version.
        /// </summary>
        public Version ProtocolVersion { get => this.protocolVersion; set => this.protocolVersion = value; }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        public string Server { get => this.server; set => this.server = value; }

        /// <inheritdoc/>
        public override Stream GetResponseStream()
        {
            // The base WebResponse implementation is used only while no stream has been set.
            // Passing null to SetResponseStream brings that fallback back.
            return this.responseStream ?? base.GetResponseStream();
        }

        /// <summary>
        /// Gets the value of a header this response holds, or null when it holds none of that name.
        /// </summary>
        /// <param name="headerName">The header name.</param>
        public string GetHeaderValue(string headerName)
        {
            // Names are lowered with the invariant culture, so "Content-Type" and "CONTENT-TYPE"
            // both match. A null name stays null and falls to the default branch.
            switch (headerName?.ToLowerInvariant())
            {
                case "content-type": return this.ContentType;
                // Always returns text, even when unset: a fresh instance gives "0". The invariant
                // culture keeps digits plain, so 1024 is "1024" in every locale.
                case "content-length": return this.ContentLength.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case "content-encoding": return this.ContentEncoding;
                case "location": return this.Location;
                case "server": return this.Server;
                // Any other name returns null, including the cookie, method, status, date and
                // version properties, which have no header mapping here.
                default: return null;
            }
        }

        /// <summary>
        /// Sets the response stream.
        /// </summary>
        /// <param name="responseStream">The response stream.</param>
        public void SetResponseStream(Stream responseStream)
        {
            // Only the reference is stored. This class neither copies nor disposes the stream, so
            // closing it stays with the caller.
            this.responseStream = responseStream;
        }
    }
}
