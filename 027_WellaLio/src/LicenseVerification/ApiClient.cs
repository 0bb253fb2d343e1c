/*
 * Posts requests to a fixed relative path on one server over a single shared HttpClient. The
 * constructor builds that client from ClientOptions: revocation checking, the certificate
 * validation callback, the base address and a 60-second timeout, plus headers asking for UTF-8
 * JSON on every request. SendAsync relies on helpers inherited from ContentEncoder to build,
 * execute and convert each call.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Device;

namespace LicenseVerification
{
    internal class ApiClient : ContentEncoder, IDisposable
    {
        static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(60);

        private readonly HttpClient httpClient;

        public ApiClient(ClientOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            var handler = new HttpClientHandler()
            {
                CheckCertificateRevocationList = options.CheckCertificateRevocationList,
                ServerCertificateCustomValidationCallback = options.ServerCertificateValidationCallback
            };

            // With disposeHandler true, disposing httpClient also disposes the handler, so no
            // separate handler field is kept.
            httpClient = new HttpClient(handler: handler, disposeHandler: true)
            {
                Timeout = DefaultTimeout,
                BaseAddress = options.Url
            };

            var httpRequestHeaders = httpClient.DefaultRequestHeaders;
            httpRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpRequestHeaders.AcceptCharset.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(System.Text.Encoding.UTF8.WebName));
        }

        public async Task<ApiResponse> SendAsync(ApiRequest request, CancellationToken cancellationToken = default)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // The relative URI resolves against BaseAddress from options; the using block spans
            // both awaits, so the message stays alive until conversion finishes.
            using (var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, requestUri: "api/v2/cs"))
            {
                httpRequestMessage.Content = BuildFormMessage(request);

                var httpResponseMessage = await ExecuteAsync(httpClient, httpRequestMessage, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                return await ConvertFromAsync<ApiResponse>(httpResponseMessage).ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        public void Dispose()
        {
            this.httpClient.Dispose();
        }
    }
}
