/*
 * Reports the last block address of the last memory pointer found by the entry service, or null
 * when the service finds no pointer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Services;

namespace WellaLio.Storage.Indexing.Extensions;

internal static class EntryServiceExtensions
{
    public static async Task<uint?> FindLastReservedAddressAsync(this EntryService self,
        CancellationToken cancellationToken)
    {
        var memoryPointer = await self.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
        return memoryPointer?.LastBlockAddress;
    }
}
