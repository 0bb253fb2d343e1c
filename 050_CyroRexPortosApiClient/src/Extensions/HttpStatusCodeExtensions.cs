/*
 * Classifies HTTP status codes by their hundreds range. Each check casts the enum to its number,
 * so codes without a named HttpStatusCode member are classified too.
 */
using System.Net;
namespace CyroRex.Portos.ApiClient.Extensions {
  internal static class HttpStatusCodeExtensions {
    internal static bool IsInformational(this HttpStatusCode self) {
      // For example, NotFound casts to 404, which falls in the client-error range and not here.
      var code = (ushort) self;
      return code >= 100 && code <= 199;
    }
    internal static bool IsSuccessful(this HttpStatusCode self) {
      var code = (ushort) self;
      return code >= 200 && code <= 299;
    }
    internal static bool IsRedirection(this HttpStatusCode self) {
      var code = (ushort) self;
      return code >= 300 && code <= 399;
    }
    internal static bool IsClientError(this HttpStatusCode self) {
      var code = (ushort) self;
      return code >= 400 && code <= 499;
    }
    internal static bool IsServerError(this HttpStatusCode self) {
      var code = (ushort) self;
      return code >= 500 && code <= 599;
    }
    /// <summary>
    /// True only for 400 through 599, so 404 and 503 count as errors while 302 does not.
    /// </summary>
    internal static bool IsError(this HttpStatusCode self) {
      return self.IsClientError() || self.IsServerError();
    }
  }
}
