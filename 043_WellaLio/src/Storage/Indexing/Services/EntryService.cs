/*
 * Abstract service contract for asynchronously looking up the last WormMemoryPointer, with a
 * nullable result and cancellation.
 */
using WellaLio.Infrastructure.Storage.Core.Domain;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    internal abstract class EntryService
    {
        public abstract Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken);
    }
}
