/*
 * Turns verb-and-URL calls on an IHttpClient into Request objects and hands them to the client's
 * SendAsync, returning either a plain Response or a Response<T> for a class-typed result. Each
 * overload without a token forwards CancellationToken.None to the matching token overload. That
 * overload picks the HTTP method, builds the Request through the CreateRequest chain and sends it.
 * The chain goes from string URL to Uri to Request, so every verb shares one construction path and
 * one method null check.
 */
namespace CyroRex.mPOS.ApiClient
{
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    using CyroRex.mPOS.ApiClient.Models;

    internal static class IHttpClientExtensions
    {
        /// <summary>
        /// Built once and shared by both PATCH overloads; its ToString gives "PATCH", which is the
        /// value that ends up in Request.Method.
        /// </summary>
        private static readonly HttpMethod HttpMethodPatch = new HttpMethod("PATCH");

        #region Methods

        /// <summary>
        /// Overloads without a token cannot be cancelled: they pass CancellationToken.None straight
        /// to the token overload of the same verb and result type.
        /// </summary>
        public static Task<Response<T>> GetAsync<T>(this IHttpClient self, string url)
             where T : class
        {
            return self.GetAsync<T>(url, CancellationToken.None);
        }

        public static Task<Response> PostAsync(this IHttpClient self, string url)
        {
            return self.PostAsync(url, CancellationToken.None);
        }

        public static Task<Response> PostAsync(this IHttpClient self, string url, object payload)
        {
            return self.PostAsync(url, payload, CancellationToken.None);
        }

        public static Task<Response> PutAsync(this IHttpClient self, string url, object payload)
        {
            return self.PutAsync(url, payload, CancellationToken.None);
        }

        public static Task<Response> PatchAsync(this IHttpClient self, string url, object payload)
        {
            return self.PatchAsync(url, payload, CancellationToken.None);
        }

        public static Task<Response> DeleteAsync(this IHttpClient self, string url)
        {
            return self.DeleteAsync(url, CancellationToken.None);
        }

        public static Task<Response<T>> PostAsync<T>(this IHttpClient self, string url)
             where T : class
        {
            return self.PostAsync<T>(url, CancellationToken.None);
        }

        public static Task<Response<T>> PostAsync<T>(this IHttpClient self, string url, object payload)
             where T : class
        {
            return self.PostAsync<T>(url, payload, CancellationToken.None);
        }

        public static Task<Response<T>> PutAsync<T>(this IHttpClient self, string url, object payload)
             where T : class
        {
            return self.PutAsync<T>(url, payload, CancellationToken.None);
        }

        public static Task<Response<T>> PatchAsync<T>(this IHttpClient self, string url, object payload)
             where T : class
        {
            return self.PatchAsync<T>(url, payload, CancellationToken.None);
        }

        public static Task<Response<T>> DeleteAsync<T>(this IHttpClient self, string url)
             where T : class
        {
            return self.DeleteAsync<T>(url, CancellationToken.None);
        }

        /// <summary>
        /// The token overloads differ only in the method they pick and whether a payload is given;
        /// GET, DELETE and the payload-less POST leave Payload null through the two-argument
        /// CreateRequest.
        /// </summary>
        public static Task<Response<T>> GetAsync<T>(this IHttpClient self, string url, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethod.Get, url);

            return self.SendAsync<T>(request, token);
        }

        /// <summary>
        /// A POST with no body; the non-generic SendAsync is used, so the result is a Response with
        /// no typed data.
        /// </summary>
        public static Task<Response> PostAsync(this IHttpClient self, string url, CancellationToken token)
        {
            Request request = CreateRequest(HttpMethod.Post, url);

            return self.SendAsync(request, token);
        }

        public static Task<Response> PostAsync(this IHttpClient self, string url, object payload, CancellationToken token)
        {
            Request request = CreateRequest(HttpMethod.Post, url, payload);

            return self.SendAsync(request, token);
        }

        public static Task<Response> PutAsync(this IHttpClient self, string url, object payload, CancellationToken token)
        {
            Request request = CreateRequest(HttpMethod.Put, url, payload);

            return self.SendAsync(request, token);
        }

        /// <summary>
        /// Uses the cached HttpMethodPatch instead of building a new HttpMethod on each call.
        /// </summary>
        public static Task<Response> PatchAsync(this IHttpClient self, string url, object payload, CancellationToken token)
        {
            Request request = CreateRequest(HttpMethodPatch, url, payload);

            return self.SendAsync(request, token);
        }

        public static Task<Response> DeleteAsync(this IHttpClient self, string url, CancellationToken token)
        {
            Request request = CreateRequest(HttpMethod.Delete, url);

            return self.SendAsync(request, token);
        }

        /// <summary>
        /// The generic forms mirror the non-generic ones but call SendAsync&lt;T&gt;, so the
        /// response comes back as Response&lt;T&gt;; T must be a reference type.
        /// </summary>
        public static Task<Response<T>> PostAsync<T>(this IHttpClient self, string url, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethod.Post, url);

            return self.SendAsync<T>(request, token);
        }

        public static Task<Response<T>> PostAsync<T>(this IHttpClient self, string url, object payload, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethod.Post, url, payload);

            return self.SendAsync<T>(request, token);
        }

        public static Task<Response<T>> PutAsync<T>(this IHttpClient self, string url, object payload, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethod.Put, url, payload);

            return self.SendAsync<T>(request, token);
        }

        public static Task<Response<T>> PatchAsync<T>(this IHttpClient self, string url, object payload, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethodPatch, url, payload);

            return self.SendAsync<T>(request, token);
        }

        public static Task<Response<T>> DeleteAsync<T>(this IHttpClient self, string url, CancellationToken token)
             where T : class
        {
            Request request = CreateRequest(HttpMethod.Delete, url);

            return self.SendAsync<T>(request, token);
        }

        /// <summary>
        /// Shortcut for requests without a body; it passes null as the payload.
        /// </summary>
        public static Request CreateRequest(HttpMethod method, string url)
        {
            return CreateRequest(method, url, null);
        }

        public static Request CreateRequest(HttpMethod method, string url, object payload)
        {
            // RelativeOrAbsolute keeps a path such as "api/v1/users" as a relative Uri, while a
            // full URL becomes absolute. A null url throws ArgumentNullException here and a
            // malformed one throws UriFormatException, both before the method is checked.
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            return CreateRequest(method, uri, payload);
        }

        public static Request CreateRequest(HttpMethod method, Uri uri, object payload)
        {
            // Checked here because every other overload ends in this one; without it,
            // method.ToString() below would throw a NullReferenceException instead.
            if (method == null) { throw new ArgumentNullException(nameof(method)); }

            // The method is stored as its name string, so HttpMethod.Get becomes "GET"; the Uri
            // and payload are placed on the Request as given.
            return new Request
            {
                RequestUri = uri,
                Method = method.ToString(),
                Payload = payload,
            };
        }

        #endregion
    }
}
