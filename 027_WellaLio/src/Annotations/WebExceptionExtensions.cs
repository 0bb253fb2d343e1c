using System.Net;
using Assertions;
using Http;

namespace Annotations;

internal static class WebExceptionExtensions
{
    /// <returns>
    /// <see langword="null"/> if <see cref="WebException.Response"/> is <see langword="null"/>, otherwise wrapped <see cref="WebResponse"/>.
    /// </returns>
    public static HttpResponse? ToHttpResponse(this WebException self)
    {
        // A WebException carries a response only when the server actually answered; on connection
        // failures Response is null.
        if (self.Response is { } response)
        {
            return new HttpResponseWrapper(response);
        }

        return null;
    }
}
