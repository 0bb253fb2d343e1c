/*
 * Runs a blocking web request that a cancellation token can abort, and reports the abort as
 * OperationCanceledException.
 */
using System.Net;

namespace Annotations;

internal static class WebRequestExtensions
{
    public static WebResponse GetResponseCancellable(this WebRequest request, CancellationToken ct)
    {
        if (request is null)
            throw new ArgumentNullException(nameof(request));

        // Cancelling calls Abort on the pending request. Disposing the registration on return
        // keeps later cancellations from touching the request.
        using var _ = ct.Register(request.Abort);

        try
        {
            return request.GetResponse();
        }
        catch (WebException wex) when (ct.IsCancellationRequested)
        {
            throw new OperationCanceledException(wex.Message, wex, ct);
        }
    }
}
