/*
 * Starts fluent ApiRequest chains bound to an IPortosApiClient. Each method creates a request for
 * the client and sets its URL and HTTP method. For POST, PUT and PATCH with a body it also sets
 * the payload. Callers then add authorization and send the returned request themselves.
 */
namespace CyroRex.mPOS.ApiClient
{
    using System.Net.Http;

    using CyroRex.mPOS.ApiClient.Models;

    internal static class PortosApiClientExtensions
    {
        #region Methods

        public static ApiRequest CreateGetRequest(this IPortosApiClient self, string url)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod(HttpMethod.Get);
        }

        public static ApiRequest CreatePostRequest(this IPortosApiClient self, string url)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod(HttpMethod.Post);
        }

        /// <summary>
        /// The payload is set last, after the URI and method; the POST overload without a payload
        /// never sets it.
        /// </summary>
        public static ApiRequest CreatePostRequest(this IPortosApiClient self, string url, object payload)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod(HttpMethod.Post)
                .SetPayload(payload);
        }

        public static ApiRequest CreatePutRequest(this IPortosApiClient self, string url, object payload)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod(HttpMethod.Put)
                .SetPayload(payload);
        }

        /// <summary>
        /// PATCH is passed to SetMethod as a literal string, not as an HttpMethod object like the
        /// other verbs.
        /// </summary>
        public static ApiRequest CreatePatchRequest(this IPortosApiClient self, string url, object payload)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod("PATCH")
                .SetPayload(payload);
        }

        public static ApiRequest CreateDeleteRequest(this IPortosApiClient self, string url)
        {
            return new ApiRequest(self)
                .SetRequestUri(url)
                .SetMethod(HttpMethod.Delete);
        }

        #endregion
    }
}
