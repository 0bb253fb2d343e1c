/*
 * Adds asynchronous storing of a new certificate id to the certificate id provider.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.Services
{
    public interface ICertificateIdManager : ICertificateIdProvider
    {
        Task SetCertificateIdAsync(uint certificateId, CancellationToken cancellationToken);
    }
}
