/*
 * Adds GarleLia product info retrieval to the ISwIdProvider contract.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IProductInfoProvider : ISwIdProvider
    {
        Task<GarleLiaProductInfo> GetProductInfoAsync(CancellationToken cancellationToken);
    }
}
