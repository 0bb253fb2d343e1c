/*
 * Declares cancellable async operations, on top of those inherited from IReceiptNumberProvider,
 * for getting the next ReceiptId chosen by a selector and for setting the next one.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Services
{
    using Data;
    public interface IReceiptNumberManager : IReceiptNumberProvider
    {
        /// <exception cref="System.OperationCanceledException">
        /// operation is cancelled by <paramref name="cancellationToken"/>.
        /// </exception>
        Task<ReceiptId> GetNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a complete ReceiptId rather than a selector, so the caller supplies the exact
        /// value.
        /// </summary>
        Task SetNextAsync(ReceiptId receiptId, CancellationToken cancellationToken);
    }
}
