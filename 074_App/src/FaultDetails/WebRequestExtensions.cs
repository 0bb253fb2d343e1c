/*
 * Adds a cancellable GetResponseAsync to WebRequest and a SOAP action lookup to HttpWebRequest.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using static Text.StringTable;

namespace FaultDetails
{
    internal static class WebRequestExtensions
    {
        public static async Task<WebResponse> GetResponseAsync([NotNull] this WebRequest request, CancellationToken cancellationToken)
        {
            try
            {
                // Cancelling the token aborts the request. Disposing the registration once the
                // call ends stops a later cancel from aborting a finished request.
                using (cancellationToken.Register(() => request.Abort()))
                {
                    return await request.GetResponseAsync().ConfigureAwait(false);
                }
            }
            catch (WebException e)
            {
                // Abort surfaces as a WebException, so the token state decides whether it becomes
                // an OperationCanceledException. Other web errors are rethrown with their original
                // stack.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException(e.Message, e, cancellationToken);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Gives an empty string when the header is absent or Headers is null.
        /// </summary>
        public static string GetSoapAction([NotNull] this HttpWebRequest request) => request.Headers?[GetString29()] ?? string.Empty;
    }
}
