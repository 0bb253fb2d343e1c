/*
 * Sends an IWebRequest asynchronously, aborting it on cancellation, and reads a request header
 * whose name comes from StringTable.
 */
using Text;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace App.Faults
{
    internal static class RequestExtensions
    {
        public static async Task<IWebResponse> SendAsync(this IWebRequest request, CancellationToken cancellationToken)
        {
            using (cancellationToken.Register(() => request.Abort(), false))
            {
                try
                {
                    return new HttpWebResponseAdapter(await request.GetResponseAsync().ConfigureAwait(continueOnCapturedContext: false));
                }
                catch (WebException ex)
                {
                    // A WebException raised after cancellation surfaces as
                    // OperationCanceledException, while other WebExceptions are rethrown
                    // unchanged.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException(ex.Message, ex, cancellationToken);
                    }

                    throw;
                }
            }
        }

        public static string GetSoapAction(this IWebRequest request)
        {
            // Returns an empty string when Headers is null or the header is absent.
            return request.Headers?[StringTable.GetString14()] ?? string.Empty;
        }
    }
}
