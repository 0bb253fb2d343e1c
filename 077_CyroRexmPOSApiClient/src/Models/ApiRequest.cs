/*
 * Fluent builder for a Request that remembers the client it came from, so a chain of setters can
 * end in SendAsync without passing the client again. Every setter writes one property and returns
 * this same instance.
 */
using CyroRex.mPOS.Core.Models.Security;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.ApiClient.Models
{
	internal sealed class ApiRequest : Request
	{
		private readonly IPortosApiClient client;

		public ApiRequest(IPortosApiClient client)
		{
			this.client = client ?? throw new ArgumentNullException(nameof(client));
		}

		public ApiRequest SetRequestUri(string url)
		{
			// RelativeOrAbsolute accepts a relative path as well as a full URL.
			RequestUri = new Uri(url, UriKind.RelativeOrAbsolute);
			return this;
		}

		public ApiRequest SetRequestUri(Uri uri)
		{
			RequestUri = uri;
			return this;
		}

		public ApiRequest SetMethod(string method)
		{
			Method = method;
			return this;
		}

		public ApiRequest SetMethod(HttpMethod method)
		{
			// Stores the method name, such as POST, as text.
			Method = method.ToString();
			return this;
		}

		public ApiRequest SetPayload(object payload)
		{
			Payload = payload;
			return this;
		}

		public ApiRequest SetAuthorize()
		{
			// The parameterless form always turns authorization on.
			SetAuthorize(true);
			return this;
		}

		public ApiRequest SetAuthorize(bool authorize)
		{
			Authorize = authorize;
			return this;
		}

		public Task<Response<T>> SendAsync<T>(CancellationToken cancellationToken)
		{
			// Sent through the client this request was built with.
			return client.SendAsync<T>(this, cancellationToken);
		}

		public Task<Response> SendAsync(CancellationToken cancellationToken)
		{
			return client.SendAsync(this, cancellationToken);
		}
	}
}
