/*
 * Cursor over storage records: MoveNextAsync advances it, Current and CurrentBlock describe the
 * position, and Reset resets it.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Services
{
    public interface IStorageEnumerator
    {
        uint CurrentBlock { get; }

        Record Current { get; }

        Task<bool> MoveNextAsync(CancellationToken cancellationToken);

        void Reset();
    }
}
