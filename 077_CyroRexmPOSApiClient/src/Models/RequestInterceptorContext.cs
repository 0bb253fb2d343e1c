/*
 * Carries the Request handed to request interceptors; a null request is rejected with
 * ArgumentNullException.
 */
using System;

namespace CyroRex.mPOS.ApiClient.Models
{
    public sealed class RequestInterceptorContext
    {
        public RequestInterceptorContext(Request request)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public Request Request { get; }
    }
}
