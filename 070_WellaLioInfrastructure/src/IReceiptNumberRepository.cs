using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;

namespace WellaLio.Infrastructure
{
    /// <summary>
    /// Stores the next receipt id per register, year and month.
    /// </summary>
    public interface IReceiptNumberRepository
    {
        ReceiptId GetNextReceiptId(ReceiptNumberSelector selector);

        // vrati true ak sa zmenil stav
        Boolean SetNextReceiptIdIfNewer(ReceiptId receiptId);

        /// <summary>The stored number for the selector, or null when none is stored.</summary>
        Task<ReceiptNumber?> FindAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken);

        Task UpdateAsync(ReceiptNumberSelector selector, ReceiptNumber number, CancellationToken cancellationToken);

        Task<Boolean> DeleteAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken);
    }
}
