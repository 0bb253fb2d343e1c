/*
 * Shortcuts for an interceptor that declines to handle a response: they wrap the context's current
 * response in an unhandled result, either directly or as an already completed task.
 */
using System.Threading.Tasks;
using System;
using CyroRex.Portos.ApiClient;
namespace CyroRex.Portos.ApiClient.Models {
  public static class ResponseInterceptorContextExtensions {
    public static ResponseInterceptorHandleResult CreateUnhandledResult(this ResponseInterceptorContext self) {
      if (self == null) {
        throw new ArgumentNullException(nameof(self));
      }

      // Response is null when the context holds an exception, and it is passed through unchanged.
      return ResponseInterceptorHandleResult.Unhandled(self.Response);
    }
    public static Task<ResponseInterceptorHandleResult> CreateUnhandledAsyncResult(this ResponseInterceptorContext self) {
      if (self == null) {
        throw new ArgumentNullException(nameof(self));
      }

      var result = ResponseInterceptorHandleResult.Unhandled(self.Response);
      return Task.FromResult(result);
    }
  }
}
