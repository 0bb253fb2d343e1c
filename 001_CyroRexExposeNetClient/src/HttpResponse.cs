using System.Net.Http;

namespace CyroRex.Expose.Net.Client
{
    /// <summary>
    /// Represents execution result of an HTTP request.
    /// </summary>
    public sealed record HttpResponse
    {
        /// <summary>
        /// Initializes a new <see cref="HttpResponse"/>.
        /// </summary>
        /// <param name="rawHttpRequest">The raw HTTP request message could be trimmed of some original information.</param>
        /// <param name="rawHttpResponse">The full raw HTTP response of the response message received from Expose Server.</param>
        /// <param name="response">The parsed HTTP response received from Expose Server.</param>
        public HttpResponse(string rawHttpRequest, string rawHttpResponse, HttpResponseMessage response)
        {
            // The values are stored as given, with no null checks.
            RawHttpRequest = rawHttpRequest;
            RawHttpResponse = rawHttpResponse;
            Response = response;
        }

        /// <summary>
        /// Gets the original raw HTTP request message used while initiating the request.
        /// The original HTTP message could be trimmed of some information.
        /// </summary>
        public string RawHttpRequest { get; }

        /// <summary>
        /// Gets the full raw HTTP response message received from Expose Server.
        /// </summary>
        public string RawHttpResponse { get; }

        /// <summary>
        /// Gets the HTTP response message received from Expose Server.
        /// </summary>
        public HttpResponseMessage Response { get; }
    }
}
