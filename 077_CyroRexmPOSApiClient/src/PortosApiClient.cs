/*
 * Sends JSON requests to one absolute endpoint over a single HttpClient and wraps the replies.
 * SendAsync first runs the request interceptors. It then builds an HttpRequestMessage, resolving
 * relative URIs against the endpoint, copying headers and serializing the payload, and
 * authenticates it when the request asks. It sends the message and builds a Response from the
 * reply. Response interceptors then see either that response or the send failure, and one of them
 * can claim the response so the call waits on its promise. The interceptor collections,
 * authentication provider, serializer and default headers are shared by every request made through
 * the instance.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.ApiClient.Extensions;
using CyroRex.mPOS.ApiClient.Models;
using Request = CyroRex.mPOS.ApiClient.Models.Request;
using Response = CyroRex.mPOS.ApiClient.Models.Response;

namespace CyroRex.mPOS.ApiClient
{
    internal sealed class PortosApiClient : IPortosApiClient, IHttpClient, IDisposable
    {
        private const string defaultJsonMediaType = "application/json";
        private const string defaultEncoding = "utf-8";
        private readonly Uri endpointUri = null;
        private readonly HttpClient client = null;
        private bool disposed = false;

        public PortosApiClient(Uri endpointUri)
            : this(endpointUri, JsonSerializer.CreateDefault())
        {
        }

        public PortosApiClient(Uri endpointUri, JsonSerializer jsonSerializer)
        {
            if (endpointUri is null) throw new ArgumentNullException(nameof(endpointUri));
            // A relative endpoint is rejected because CreateHttpRequestMessage joins relative
            // request paths onto it with string concatenation.
            if (!endpointUri.IsAbsoluteUri) throw new ArgumentException("Invalid format.", nameof(endpointUri));

            this.JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
            this.endpointUri = endpointUri;

            // The HttpClient belongs to this instance and is disposed with it. Its
            // DefaultRequestHeaders are the ones PortosClient edits for the language.
            this.client = new HttpClient();
            this.RequestInterceptors = new System.Collections.ObjectModel.Collection<RequestInterceptorHandler>();
            this.ResponseInterceptors = new System.Collections.ObjectModel.Collection<ResponseInterceptorHandler>();

            this.client.DefaultRequestHeaders.Accept.Clear();
            // Set on the default headers, so every request sent through this client carries
            // Accept: application/json; charset=utf-8.
            this.client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(defaultJsonMediaType) { CharSet = defaultEncoding });
        }


        public IAuthenticationProvider AuthenticationProvider { get; set; }
        public System.Collections.Generic.ICollection<RequestInterceptorHandler> RequestInterceptors { get; }
        public System.Collections.Generic.ICollection<ResponseInterceptorHandler> ResponseInterceptors { get; }
        public JsonSerializer JsonSerializer { get; }
        internal HttpRequestHeaders DefaultRequestHeaders => this.client.DefaultRequestHeaders;

        internal ApiRequest CreateRequest()
        {
            return new ApiRequest(this);
        }

        internal ApiRequest CreateRequest(string url)
        {
            return new ApiRequest(this).SetRequestUri(url);
        }

        public async Task<Response<T>> SendAsync<T>(Request request, CancellationToken cancellationToken)
        {
            // Wraps the untyped result, so typed calls go through the same interceptors,
            // authentication and failure handling as the untyped overload.
            return new Response<T>(await this.SendAsync(request, cancellationToken));
        }

        public async Task<Response> SendAsync(Request request, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            // Invoke interceptors before request.
            this.OnBeforeRequest(request);


            // Read after the request interceptors have run. The URI, headers and payload used
            // below are also read only after that point.
            bool authorize = request.Authorize;

            var jsonSerializer = this.JsonSerializer;
            var httpRequest = PortosApiClient.CreateHttpRequestMessage(this.endpointUri, request, jsonSerializer);

            // Authenticate request.
            if (authorize) this.AuthenticateRequest(httpRequest);

            HttpResponseMessage httpResponse;

            try
            {
                // Only ApiRequestException is caught. Cancellation leaves the private SendAsync
                // unwrapped, so it skips the failure interceptors and reaches the caller as
                // OperationCanceledException.
                httpResponse = await this.SendAsync(httpRequest, cancellationToken);
            }
            catch (ApiRequestException ex)
            {
                // Invoke interceptors on request failed.
                this.InvokeResponseInterceptors(request, ex);
                throw ex;
            }

            var response = await Response.CreateAsync(httpResponse, jsonSerializer);

            // Invoke interceptors after response.
            response = await this.InvokeResponseInterceptors(request, response, cancellationToken);
            return response;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await this.client.SendAsync(request, cancellationToken);
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                // Wrapping every non-cancellation failure, such as a network error, lets
                // SendAsync(Request) tell send failures apart and run the failure interceptors
                // before rethrowing.
                throw new ApiRequestException("Request send failed.", ex);
            }
        }


        private void OnBeforeRequest(Request request)
        {
            var context = new RequestInterceptorContext(request);
            this.InvokeRequestInterceptors(context);
        }

        private void AuthenticateRequest(HttpRequestMessage request)
        {
            var authProvider = this.AuthenticationProvider;
            // With Authorize set and no provider, for example after
            // SetAuthenticationProvider(null), the send stops here with InvalidOperationException
            // before any HTTP traffic.
            if (authProvider is null) throw new InvalidOperationException("No authentication provider is set.");

            authProvider.Authenticate(request);
        }

        private void InvokeRequestInterceptors(RequestInterceptorContext context)
        {
            // ToArray copies the collection first, so an interceptor that adds or removes
            // interceptors does not break this loop. Such changes apply from the next request.
            foreach (var interceptor in this.RequestInterceptors.ToArray())
            {
                interceptor.Invoke(context);
            }
        }

        private async Task<Response> InvokeResponseInterceptors(Request request, Response response, CancellationToken cancellationToken)
        {
            var context = new ResponseInterceptorContext(this, request, response);
            // A true result means an interceptor claimed the response, and only then is the
            // promise awaited. Cancelling the token cancels the promise. In every case the same
            // response object that came in is returned.
            bool executePromise = this.InvokeResponseInterceptors(context);
            var interceptorsTask = context.Promise.Task;

            if (executePromise)
            {
                cancellationToken.Register(() => context.CancelPromise());
                await interceptorsTask;
            }

            return response;
        }

        private void InvokeResponseInterceptors(Request request, Exception ex)
        {
            var context = new ResponseInterceptorContext(this, request, ex);
            // The result is ignored here. On a failed send no promise is awaited, and the caller
            // rethrows the exception.
            InvokeResponseInterceptors(context);
        }

        /// <summary>
        /// Interceptors run in collection order. With two registered and the first returning true,
        /// the second never sees the response. An empty collection gives false.
        /// </summary>
        private bool InvokeResponseInterceptors(ResponseInterceptorContext context)
        {
            foreach (var interceptor in this.ResponseInterceptors.ToArray())
            {
                // Stop invoking other response interceptors
                // if this one returns true.
                if (interceptor.Invoke(context)) return true;
            }

            return false;
        }

        private static HttpRequestMessage CreateHttpRequestMessage(Uri endpointUri, Request request, JsonSerializer jsonSerializer)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            var requestUri = request.RequestUri.IsAbsoluteUri ? request.RequestUri : new Uri(endpointUri.OriginalString.TrimEnd('/') + "/" + request.RequestUri.OriginalString.TrimStart('/'));

            var httpRequest = new HttpRequestMessage(new HttpMethod(request.Method), requestUri);

            foreach (var kvp in request.Headers.ToKeyValuePairList())
            {
                // HttpRequestHeaders.Add throws for content header names such as Content-Type. The
                // body's content type comes from Serialize instead.
                httpRequest.Headers.Add(kvp.Key, kvp.Value);
            }

            // With no payload the message has no content at all, as for a plain GET.
            if (request.Payload != null)
            {
                httpRequest.Content = PortosApiClient.Serialize(request.Payload, jsonSerializer);
            }

            return httpRequest;
        }

        private async Task<T> DeserializeAsync<T>(HttpContent content)
        {
            var payloadString = await content.ReadAsStringAsync();
            return this.JsonSerializer.Deserialize<T>(payloadString);
        }

        private static HttpContent Serialize(object payload, JsonSerializer jsonSerializer)
        {
            var payloadString = jsonSerializer.Serialize(payload);

            // Encoding.GetEncoding("utf-8") returns UTF-8, so the body's charset matches the one
            // advertised in the Accept header.
            var encoding = Encoding.GetEncoding(PortosApiClient.defaultEncoding);
            return new StringContent(payloadString, encoding, PortosApiClient.defaultJsonMediaType);
        }

        private void Dispose(bool disposing)
        {
            // After the first call, later calls return here, so the HttpClient is disposed only
            // once.
            if (this.disposed) return;

            if (disposing)
            {
                client.Dispose();
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
