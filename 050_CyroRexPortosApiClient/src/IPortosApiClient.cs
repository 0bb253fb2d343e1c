/*
 * Defines the API client contract and its interceptor delegates: request interceptors run
 * synchronously on a context, while response interceptors are awaited and report whether they
 * handled the response. Clients expose the interceptor collections, a settable authentication
 * provider, a JSON serializer and the endpoint URI.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.ApiClient.Models;
using CyroRex.Reflection;
using Newtonsoft.Json;

namespace CyroRex.Portos.ApiClient
{
	public delegate void RequestInterceptorHandler(RequestInterceptorContext context);
	public delegate Task<ResponseInterceptorHandleResult> ResponseInterceptorHandler(ResponseInterceptorContext context, CancellationToken cancellationToken);

	public interface IPortosApiClient : IDisposable
	{
		ICollection<RequestInterceptorHandler>  RequestInterceptors  { get; }
		ICollection<ResponseInterceptorHandler> ResponseInterceptors { get; }
		IAuthenticationProvider AuthenticationProvider { get; set; }

		JsonSerializer JsonSerializer { get; }
		Uri EndpointUri { get; }

		Task<Response<T>> SendAsync<T>(Request request, CancellationToken cancellationToken);
		Task<Response>    SendAsync(Request    request, CancellationToken cancellationToken);
	}
}
