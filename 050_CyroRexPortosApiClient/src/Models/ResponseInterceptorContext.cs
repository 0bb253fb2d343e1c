/*
 * Carries what a response interceptor sees: the client, the request, and either the response or
 * the exception raised while sending. Each internal constructor passes one of the two and leaves
 * the other null; the private constructor requires at least one of them.
 */
using System;
namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// Context for <see cref="IResponseInterceptor"/>.
  /// </summary>
  public sealed class ResponseInterceptorContext {
    /// <summary>
    /// A null response here throws ArgumentException, because no exception is supplied either.
    /// </summary>
    internal ResponseInterceptorContext(IPortosApiClient client, Request request, Response response) : this(client, request, response, null) {
    }
    internal ResponseInterceptorContext(IPortosApiClient client, Request request, Exception exception) : this(client, request, null, exception) {
    }
    private ResponseInterceptorContext(IPortosApiClient client, Request request, Response? response, Exception? exception) {
      // This either-or check runs before the client and request null checks.
      if (response == null && exception == null) {
        throw new ArgumentException("Either response or error must be set.");
      }

      Client = client ?? throw new ArgumentNullException(nameof(client));
      Request = request ?? throw new ArgumentNullException(nameof(request));
      Response = response;
      Error = exception;
    }

    public IPortosApiClient Client { get; }
    public Request Request { get; }
    public Response? Response { get; }
    public Exception? Error { get; }
  }
}
