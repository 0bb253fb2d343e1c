/*
 * Sends an HTTP request asynchronously and wraps the result, turning a cancellation into an abort
 * of the request, and reads one header value from a request.
 */
using System.Net;
using System.ServiceModel.Channels;
using static Messages.Strings;

namespace Assertions
{
	static class AsyncRequestExtensions
	{
        public static async Task<HttpResponse> SendRequestAsync(this HttpRequest request, CancellationToken cancellationToken)
        {   
            // Disposing the registration when the method exits unhooks the abort callback, so a
            // cancel that comes after the response cannot abort the finished request.
            using var registration = cancellationToken.Register(() => request.Abort());
            try
            {
                var response = await request.GetResponseAsync().ConfigureAwait(false);
                return new global::h.HttpResponseWrapper(response);
            }
            catch (WebException exception)
            {
                // An aborted request surfaces as a WebException, so the token is checked to tell a
                // cancellation apart from a network failure; any other failure is rethrown
                // unchanged.
                if (cancellationToken.IsCancellationRequested)
                    throw new OperationCanceledException(exception.Message, exception, cancellationToken);
                throw;
            }
        }

        public static string GetHeaderValue(this HttpRequest request) => request.Headers?[bx()];
    }
}
