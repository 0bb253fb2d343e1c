/*
 * Declares licence operations that take no PortosPrincipal. They read the current licence as a
 * LicenceDto, activate from a ProductLicenceActivation, and produce a string extension request
 * code from a ProductLicenceRequest.
 */
using AutoMapper;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

using DTOs = CyroRex.mPOS.Core.DTOs;
using Models = CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Services {
    public interface ILicenceService {
        Task<DTOs.LicenceDto> GetLicence(CancellationToken cancellationToken);

        Task<DTOs.LicenceDto> Activate(Interfaces.ProductLicenceActivation activation, CancellationToken cancellationToken);
        Task<string> GenerateExtensionRequestCode(Interfaces.ProductLicenceRequest request, CancellationToken cancellationToken);
    }
}
