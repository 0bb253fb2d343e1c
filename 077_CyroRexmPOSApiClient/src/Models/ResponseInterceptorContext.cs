/*
 * Context given to response interceptors for one request, holding either the Response or the
 * Exception raised in its place. In the response state it owns a TaskCompletionSource, Promise,
 * through which an interceptor supplies the final Response, a failure or a cancellation. In the
 * error state Promise stays null, and every resolve or cancel method throws
 * InvalidOperationException through ThrowIfException.
 */
using System;
using System.Threading.Tasks;

namespace CyroRex.mPOS.ApiClient.Models
{
    public sealed class ResponseInterceptorContext
    {
        internal ResponseInterceptorContext(PortosApiClient client, Request request, Response response)
            : this(client, request, response, null)
        {
            Promise = new TaskCompletionSource<Response>();
        }

        internal ResponseInterceptorContext(PortosApiClient client, Request request, Exception exception)
            : this(client, request, null, exception)
        {
        }

        ResponseInterceptorContext(PortosApiClient client, Request request, Response response, Exception exception)
        {
            // At least one of response and exception must be set; the other two constructors each
            // pass exactly one of them.
            if (response == null && exception == null) {
                throw new ArgumentException($"Either response or error must be set.");
            }

            Client = client ?? throw new ArgumentNullException(nameof(client));
            Request = request ?? throw new ArgumentNullException(nameof(request));
            Response = response;
            Error = exception;
        }

        public Request Request { get; }
        public Response Response { get; }
        public TaskCompletionSource<Response> Promise { get; }
        public Exception Error { get; }
        public IPortosApiClient Client { get; }

        public void ResolvePromise()
        {
            ThrowIfException();
            // Forwards the original Response unchanged.
            ResolvePromise(Response);
        }

        public void ResolvePromise(Response response)
        {
            ThrowIfException();

            if (response == null) {
                throw new ArgumentNullException(nameof(response));
            }

            // The Try methods let only the first resolution take effect, and later calls on the
            // same context are ignored.
            Promise.TrySetResult(response);
        }

        public void ResolvePromise(Exception exception)
        {
            ThrowIfException();
            Promise.TrySetException(exception);
        }

        public void CancelPromise()
        {
            ThrowIfException();
            Promise.TrySetCanceled();
        }

        private void ThrowIfException()
        {
            if (Error != null) {
                throw new InvalidOperationException($"Unable to resolve value in error state.");
            }
        }
    }
}
