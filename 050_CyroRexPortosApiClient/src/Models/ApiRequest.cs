/*
 * A Request bound to the client that will send it. It offers chainable setters for payload and
 * authorization, and SendAsync methods, typed or untyped, that pass the request back to that
 * client.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using System;
using CyroRex.Portos.ApiClient;
namespace CyroRex.Portos.ApiClient.Models {
	internal sealed class ApiRequest : Request {
    private readonly IPortosApiClient client;

    /// <summary>
    /// The HttpMethod's string form becomes the method name, for example "GET"; a null method
    /// throws before the client is checked.
    /// </summary>
    public ApiRequest(IPortosApiClient client, HttpMethod method, string uri) : this(client, method.ToString(), uri) {
    }

    public ApiRequest(IPortosApiClient client, string method, Uri uri) : base(method, uri) {
      this.client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// RelativeOrAbsolute accepts relative paths such as "orders/42" as well as absolute URLs; a
    /// malformed string throws UriFormatException.
    /// </summary>
    public ApiRequest(IPortosApiClient client, string method, string uri) : base(method, new Uri(uri, UriKind.RelativeOrAbsolute)) {
      this.client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Returns the same instance so calls can be chained, as in
    /// request.SetPayload(dto).SetAuthorize().SendAsync&lt;T&gt;(token).
    /// </summary>
    public ApiRequest SetPayload(object payload) {
      Payload = payload;
      return this;
    }
    public ApiRequest SetAuthorize(bool authorize = true) {
      Authorize = authorize;
      return this;
    }

    public Task<Response<T>> SendAsync<T>(CancellationToken cancellationToken) {
      return client.SendAsync<T>(this, cancellationToken);
    }

    public Task<Response> SendAsync(CancellationToken cancellationToken) {
      return client.SendAsync(this, cancellationToken);
    }
  }
}
