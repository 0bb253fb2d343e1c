extern alias portos;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// The cores' locks on stored records.
/// </summary>
public class ResourceLockerTests
{
    /// <summary>
    /// Each locker is handed the same id twice in one call. The test passes only if the call
    /// returns within its 1000 timeout and the lock it returns disposes.
    /// </summary>
    [Fact]
    public async Task LockAll_SameIdTwice_IsTakenOnce()
    {
        using (await new ResourceLocker().LockAllAsync<Ticket>(new object[] { "1", "1" }, 1000, CancellationToken.None))
        {
        }

        using (await new portos::CyroRex.Portos.Core.Services.ResourceLocker(NullLoggerFactory.Instance)
            .LockAllAsync<portos::CyroRex.Portos.Core.Models.Ticket>(new object[] { "1", "1" }, 1000, CancellationToken.None))
        {
        }
    }
}
