/*
 * Handle on a receipt number. It exposes the ReceiptId, applies it asynchronously, and releases it
 * either with Release or with TryRelease, which reports success as a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Data
{
    public interface IReceiptNumberToken
    {
        ReceiptId Id { get; }

        Task ApplyAsync(CancellationToken cancellationToken);

        bool TryRelease();

        void Release();
    }
}
