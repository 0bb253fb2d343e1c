/*
 * Supplies a SWID value asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface ISwIdProvider
    {
        Task<SWID> GetSwIdAsync(CancellationToken cancellationToken);
    }
}
