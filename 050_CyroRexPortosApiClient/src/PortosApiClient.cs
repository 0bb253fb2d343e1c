using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.ApiClient.Extensions;
using CyroRex.Portos.ApiClient.Models;

namespace CyroRex.Portos.ApiClient
{
    /// <summary>
    /// Sends JSON requests relative to a fixed absolute endpoint. Request interceptors run before
    /// sending; response interceptors run in order after the response (or when the send fails),
    /// and the first that handles the response replaces it. Owns its HttpClient.
    /// </summary>
    internal sealed class PortosApiClient : IPortosApiClient
    {
        private const string defaultJsonMediaType = "application/json";
        private const string defaultEncoding = "utf-8";
        private readonly HttpClient client;
        private bool disposed;

        public PortosApiClient(Uri endpointUri, JsonSerializer jsonSerializer)
        {
            if (endpointUri is null) throw new ArgumentNullException(nameof(endpointUri));
            // Relative request URIs are joined onto this endpoint, so it has to be absolute.
            if (!endpointUri.IsAbsoluteUri) throw new ArgumentException("Invalid format.", nameof(endpointUri));

            EndpointUri = endpointUri;
            JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            RequestInterceptors = new Collection<RequestInterceptorHandler>();
            ResponseInterceptors = new Collection<ResponseInterceptorHandler>();

            client = new HttpClient();
            // Sent with every request, asking for JSON in UTF-8.
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(defaultJsonMediaType) { CharSet = defaultEncoding });
        }

        public ICollection<RequestInterceptorHandler> RequestInterceptors { get; }
        public ICollection<ResponseInterceptorHandler> ResponseInterceptors { get; }
        public IAuthenticationProvider AuthenticationProvider { get; set; }
        public JsonSerializer JsonSerializer { get; }
        public Uri EndpointUri { get; }

        public async Task<Response<T>> SendAsync<T>(Request request, CancellationToken cancellationToken)
        {
            return new Response<T>(await SendAsync(request, cancellationToken).ConfigureAwait(false));
        }

        public async Task<Response> SendAsync(Request request, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            var requestContext = new RequestInterceptorContext(request);
            // Iterates over a snapshot, so a handler may change the collection while it runs.
            foreach (var interceptor in RequestInterceptors.ToArray())
                interceptor.Invoke(requestContext);

            // Built after the request interceptors have run, so their changes are included.
            var httpRequest = CreateHttpRequestMessage(request);
            if (request.Authorize)
            {
                // Only requests marked Authorize need a provider. Without one this throws after
                // the interceptors ran and before anything is sent.
                var authProvider = AuthenticationProvider ?? throw new InvalidOperationException("No authentication provider is set.");
                authProvider.Authenticate(httpRequest);
            }

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await client.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                var error = new ApiRequestException("Request send failed.", ex);
                await InvokeResponseInterceptors(new ResponseInterceptorContext(this, request, error), cancellationToken).ConfigureAwait(false);
                throw error;
            }

            var response = await Response.CreateAsync(httpResponse, JsonSerializer).ConfigureAwait(false);
            return await InvokeResponseInterceptors(new ResponseInterceptorContext(this, request, response), cancellationToken).ConfigureAwait(false)
                ?? response;
        }

        /// <summary>
        /// Returns the response of the first interceptor that handles the context, or null.
        /// </summary>
        private async Task<Response> InvokeResponseInterceptors(ResponseInterceptorContext context, CancellationToken cancellationToken)
        {
            foreach (var interceptor in ResponseInterceptors.ToArray())
            {
                var result = await interceptor.Invoke(context, cancellationToken).ConfigureAwait(false);
                // A null result, or one not handled, moves on to the next interceptor. A handled
                // result with a null Response falls back to the original response.
                if (result != null && result.IsHandled)
                    return result.Response;
            }

            return null;
        }

        private HttpRequestMessage CreateHttpRequestMessage(Request request)
        {
            var requestUri = request.RequestUri.IsAbsoluteUri
                ? request.RequestUri
                : new Uri(EndpointUri.OriginalString.TrimEnd('/') + "/" + request.RequestUri.OriginalString.TrimStart('/'));

            var httpRequest = new HttpRequestMessage(new HttpMethod(request.Method), requestUri);

            foreach (string header in request.Headers.AllKeys)
                httpRequest.Headers.TryAddWithoutValidation(header, request.Headers[header]);

            if (request.Payload != null)
            {
                var payload = JsonSerializer.Serialize(request.Payload);
                // Serialized with the same JsonSerializer that reads responses, and sent as UTF-8
                // JSON.
                httpRequest.Content = new StringContent(payload, Encoding.GetEncoding(defaultEncoding), defaultJsonMediaType);
            }

            return httpRequest;
        }

        public void Dispose()
        {
            // A second Dispose does nothing. The HttpClient is created here, so it is disposed
            // here.
            if (disposed) return;

            client.Dispose();
            disposed = true;
        }
    }
}
