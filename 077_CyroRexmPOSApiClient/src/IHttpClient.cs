/*
 * Disposable client contract that sends a Request asynchronously and returns either a typed
 * Response<T> or an untyped Response.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient.Models;

namespace CyroRex.mPOS.ApiClient {
	public interface IHttpClient : IDisposable {
		Task<Response<T>> SendAsync<T>(Request request, CancellationToken cancellationToken);
		Task<Response> SendAsync(Request request, CancellationToken cancellationToken);
	}
}
