/*
 * Validates a product licence asynchronously; the returned task carries no result value.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence
{
    internal interface ILicenceValidator
    {
        Task ValidateAsync(ProductLicence licence, CancellationToken cancellationToken);
    }
}
