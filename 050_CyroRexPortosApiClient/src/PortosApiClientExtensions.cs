using System.Net.Http;
using CyroRex.Portos.ApiClient.Models;

namespace CyroRex.Portos.ApiClient
{
    /// <summary>
    /// Each factory only sets up the request; nothing is sent until SendAsync is called on the
    /// ApiRequest it returns.
    /// </summary>
    internal static class PortosApiClientExtensions
    {
        /// <summary>
        /// The request is only built here. Nothing is sent until SendAsync is called on it.
        /// </summary>
        public static ApiRequest CreateGetRequest(this IPortosApiClient self, string url)
            => new ApiRequest(self, HttpMethod.Get, url);

        public static ApiRequest CreatePostRequest(this IPortosApiClient self, string url)
            => new ApiRequest(self, HttpMethod.Post, url);

        /// <summary>
        /// Same as the overload without a payload, except that the payload is set before the
        /// request is returned.
        /// </summary>
        public static ApiRequest CreatePostRequest(this IPortosApiClient self, string url, object payload)
            => new ApiRequest(self, HttpMethod.Post, url).SetPayload(payload);

        public static ApiRequest CreatePutRequest(this IPortosApiClient self, string url, object payload)
            => new ApiRequest(self, HttpMethod.Put, url).SetPayload(payload);

        public static ApiRequest CreatePatchRequest(this IPortosApiClient self, string url, object payload)
            => new ApiRequest(self, HttpMethod.Patch, url).SetPayload(payload);

        /// <summary>
        /// GET and DELETE get no payload from their factories.
        /// </summary>
        public static ApiRequest CreateDeleteRequest(this IPortosApiClient self, string url)
            => new ApiRequest(self, HttpMethod.Delete, url);
    }
}
