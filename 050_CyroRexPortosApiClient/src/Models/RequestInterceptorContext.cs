using System;
namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// Context for <see cref="IRequestInterceptor"/>.
  /// </summary>
  public sealed class RequestInterceptorContext {
    /// <summary>
    /// Constructor.
    /// </summary>
    public RequestInterceptorContext(Request request) {
      // Holds the same Request instance that will be sent, so interceptors can change its Headers
      // and Payload.
      Request = request ?? throw new ArgumentNullException(nameof(request));
    }

    public Request Request { get; }
  }
}
