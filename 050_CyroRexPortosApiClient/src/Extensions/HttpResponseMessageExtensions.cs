/*
 * Returns a response's body and throws when the response or its Content is null, so callers can
 * read the body without their own null checks.
 */
using System.Net.Http;
using System;
namespace CyroRex.Portos.ApiClient.Extensions {
  internal static class HttpResponseMessageExtensions {
    public static HttpContent EnsureContent(this HttpResponseMessage self) {
      if (self == null) {
        throw new ArgumentNullException(nameof(self));
      }

      var content = self.Content;
      if (content == null) {
        throw new InvalidOperationException("Response has no content.");
      }

      return content;
    }
  }
}
