/*
 * Hands out receipt numbers for a ReceiptNumberSelector. TakeNextAsync returns a token to apply or
 * release, while GetNextAsync returns the next ReceiptId directly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Services
{
    public interface IReceiptNumberProvider : IDisposable
    {
        Task<IReceiptNumberToken> TakeNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken);

        Task<ReceiptId> GetNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken);
    }
}
