/*
 * Reads the license, activates one, and builds an extension request code string; unlike the data
 * services, none of these calls takes a principal.
 */
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface ILicenseService
    {
        Task<LicenseDto> GetLicense(CancellationToken cancellationToken);

        Task<LicenseDto> Activate(ProductLicenseActivation activation, CancellationToken cancellationToken);
        
        Task<String> GenerateExtensionRequestCode(ProductLicenseRequest request, CancellationToken cancellationToken);
    }
}
