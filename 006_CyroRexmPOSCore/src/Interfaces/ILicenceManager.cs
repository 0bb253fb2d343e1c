/*
 * Contract for reading and activating the product licence and for generating an extension request
 * code. The LicenceChanged event delivers ProductLicenceChangedEventArgs to subscribers.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface ILicenceManager
    {
        Task<ProductLicence> GetLicence(CancellationToken cancellationToken);
        
        Task<ProductLicence> Activate(ProductLicenceActivation activation, CancellationToken cancellationToken);
        Task<string> GenerateExtensionRequestCode(ProductLicenceRequest request, CancellationToken cancellationToken);
        
        event EventHandler<ProductLicenceChangedEventArgs> LicenceChanged;
    }
}
