/*
 * Sends a document to a printer asynchronously, with a cancellation token supplied by the caller.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic
{
    internal interface IPrinterDriver
    {
        #region Members - Methods

        Task PrintAsync(IDocument document, CancellationToken cancellationToken);

        #endregion
    }
}
