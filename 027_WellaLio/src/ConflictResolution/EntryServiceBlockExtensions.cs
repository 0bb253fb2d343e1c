/*
 * Adds an EntryService extension that looks up the last memory pointer and returns its last block
 * address.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Services;

namespace ConflictResolution;

internal static class EntryServiceBlockExtensions
{
    public static async Task<uint?> GetLastBlockAddressAsync(
        this EntryService storage,
        CancellationToken cancellationToken)
    {
        // The null-conditional access returns null when the lookup returns no pointer.
        return (await storage.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false))?.LastBlockAddress;
    }
}
