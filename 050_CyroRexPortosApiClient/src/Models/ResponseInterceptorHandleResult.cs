namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// <see cref="IResponseInterceptor"/> handle method result.
  /// </summary>
  public sealed class ResponseInterceptorHandleResult {
    /// <summary>
    /// Constructor.
    /// </summary>
    public ResponseInterceptorHandleResult(bool handled, Response response) {
      // Performs no null check. An unhandled result built from a context holding only an error
      // carries a null Response.
      IsHandled = handled;
      Response = response;
    }

    /// <summary>
    /// Indicates if the response was handled.
    /// </summary>
    public bool IsHandled { get; }


    /// <summary>
    /// Response.
    /// </summary>
    public Response Response { get; }

    /// <summary>
    /// Create handled result.
    /// </summary>
    public static ResponseInterceptorHandleResult Handled(Response response) {
      // The given response is the one the interceptor produced. Unhandled results keep the
      // original response instead.
      return new ResponseInterceptorHandleResult(true, response);
    }

    /// <summary>
    /// Create unhandled result.
    /// </summary>
    /// <param name="originalResponse">Original response, which was not handled.</param>
    public static ResponseInterceptorHandleResult Unhandled(Response originalResponse) {
      return new ResponseInterceptorHandleResult(false, originalResponse);
    }
  }
}
