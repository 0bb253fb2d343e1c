/*
 * Describes an HTTP request before it is sent: method, target URI, optional payload, an authorize
 * flag and a header collection. The method must not be blank and the URI must not be null; neither
 * can change after construction.
 */
using System.Net;
using System;
namespace CyroRex.Portos.ApiClient.Models {
  /// <summary>
  /// Represents a HTTP request that can be sent.
  /// </summary>
  public class Request {

    /// <summary>
    /// Constructor.
    /// </summary>
    public Request(string method, Uri uri) {
      if (string.IsNullOrWhiteSpace(method)) {
        throw new ArgumentException("'method' cannot be null or whitespace", nameof(method));
      }

      Method = method;
      RequestUri = uri ?? throw new ArgumentNullException(nameof(uri));
      // Each request gets its own empty header collection; Headers has no setter, so callers add
      // to it rather than replace it.
      Headers = new WebHeaderCollection();
    }
    public bool Authorize { get; set; }
    public Uri RequestUri { get; }
    public string Method { get; }
    public object? Payload { get; set; }
    public WebHeaderCollection Headers { get; }
  }
}
