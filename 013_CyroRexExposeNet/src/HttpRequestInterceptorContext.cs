/*
 * Holds a request's raw bytes alongside an HttpRequestMessage. Both are set once in the
 * constructor and exposed through get-only properties.
 */
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net
{
    internal sealed class HttpRequestInterceptorContext
    {
        public HttpRequestInterceptorContext(ReadOnlyMemory<byte> rawRequest, HttpRequestMessage request)
        {
            RawRequest = rawRequest;
            Request = request;
        }

        public ReadOnlyMemory<byte> RawRequest { get; }
        public HttpRequestMessage Request { get; }
    }
}
