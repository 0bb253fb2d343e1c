/*
 * Carries a finished HTTP response together with the time the request was made and how long it
 * took.
 */
using System.Net.Http;

namespace CyroRex.Expose.Net;

public sealed class HttpRequestCompleted
{
    internal HttpRequestCompleted(
        DateTime requestTime,
        HttpResponseMessage response,
        TimeSpan elapsed)
    {
        RequestTime = requestTime;
        // A null response is rejected at construction, so Response is never null.
        Response = response ?? throw new ArgumentNullException(nameof(response));
        Elapsed = elapsed;
    }

    public DateTime RequestTime { get; }

    public HttpResponseMessage Response { get; }

    public TimeSpan Elapsed { get; }
}
