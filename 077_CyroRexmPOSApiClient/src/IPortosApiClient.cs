/*
 * Extends the client contract with collections of request and response interceptors, a replaceable
 * authentication provider and a shared JsonSerializer.
 */
using CyroRex.mPOS.ApiClient.Models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CyroRex.mPOS.ApiClient
{
    public interface IPortosApiClient : IHttpClient
    {
        ICollection<RequestInterceptorHandler> RequestInterceptors { get; }
        ICollection<ResponseInterceptorHandler> ResponseInterceptors { get; }
        IAuthenticationProvider AuthenticationProvider { get; set; }
        JsonSerializer JsonSerializer { get; }
    }

    /// <summary>
    /// Request interceptors receive a context that exposes the Request, whose header collection can
    /// still be changed.
    /// </summary>
    public delegate void RequestInterceptorHandler(RequestInterceptorContext context);
    public delegate bool ResponseInterceptorHandler(ResponseInterceptorContext context);
}
