/*
 * Reads the certificate id asynchronously and provides a reload token that signals when the id
 * changes.
 */
using Microsoft.Extensions.Primitives;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.Services
{
    public interface ICertificateIdProvider
    {
        IChangeToken GetReloadToken();
        Task<uint> GetCertificateIdAsync(CancellationToken cancellationToken);
    }
}
