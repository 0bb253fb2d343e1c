using System;
using System.Collections.Generic;

using CyroRex.Collections.Extensions;
using CyroRex.mPOS.API.Infrastructure.Extensions;

namespace CyroRex.mPOS.API.Infrastructure.Authentication.NWS2
{
    /// <summary>
    /// Provides data for the NWS2 authentication.
    /// </summary>
    public sealed class RequestContext
    {
        /// <summary>
        /// Gets the endpoint URI.
        /// </summary>
        public Uri EndpointUri { get; }

        /// <summary>
        /// Gets the HTTP method.
        /// </summary>
        public string HttpMethod { get; }

        /// <summary>
        /// Gets the request headers.
        /// </summary>
        public IReadOnlyDictionary<string, string> Headers { get; }

        /// <summary>
        /// Gets the request body.
        /// </summary>
        public IReadOnlyList<byte> Body { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestContext"/> class.
        /// </summary>
        /// <param name="endpointUri">The endpoint URI.</param>
        /// <param name="httpMethod">The HTTP method.</param>
        public RequestContext(Uri endpointUri, string httpMethod)
          : this(endpointUri, httpMethod, new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestContext"/> class.
        /// </summary>
        /// <param name="endpointUri">The endpoint URI.</param>
        /// <param name="httpMethod">The HTTP method.</param>
        /// <param name="headers">The headers collection.</param>
        public RequestContext(Uri endpointUri, string httpMethod, IDictionary<string, string> headers)
            : this(endpointUri, httpMethod, headers, Array.Empty<byte>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestContext"/> class.
        /// </summary>
        /// <param name="endpointUri">The endpoint URI.</param>
        /// <param name="httpMethod">The HTTP method.</param>
        /// <param name="headers">The headers collection.</param>
        /// <param name="body">The body.</param>
        public RequestContext(Uri endpointUri, string httpMethod, IDictionary<string, string> headers, byte[] body)
        {
            // All arguments are required; empty headers or an empty body must be passed as empty
            // collections, not null.
            this.EndpointUri = endpointUri ?? throw new ArgumentNullException(nameof(endpointUri));

            if (string.IsNullOrEmpty(httpMethod)) throw new ArgumentException("Value can not be empty.", nameof(httpMethod));
            this.HttpMethod = httpMethod;

            // The dictionary is wrapped, not copied, so later changes to the caller's dictionary
            // show through.
            this.Headers = headers?.ToReadOnlyDictionary() ?? throw new ArgumentNullException(nameof(headers));
            this.Body = body?.ToReadOnlyCollection() ?? throw new ArgumentNullException(nameof(body));
        }
    }
}
