/*
 * Represents a held receipt id that can be applied asynchronously and released, either checked
 * through TryRelease's bool or directly.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IReceiptNumberToken
    {
        ReceiptId Id { get; }

        Task ApplyAsync(CancellationToken cancellationToken);

        bool TryRelease();

        void Release();
    }
}
