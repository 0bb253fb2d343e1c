/*
 * Licensing contract. It exposes the current product license, fetches it with or without options,
 * activates one from an activation request and builds an extension request code, all
 * asynchronously with an optional token. It also declares CurrentLicenseChanged for subscribers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces
{
    public interface ILicenseManager
    {
        CurrentProductLicense CurrentLicense { get; }

        Task<CurrentProductLicense> GetLicenseAsync(CancellationToken cancellationToken = default);

        Task<CurrentProductLicense> GetLicenseAsync(GetLicenseOptions options,
            CancellationToken cancellationToken = default);

        Task<CurrentProductLicense> ActivateAsync(ProductLicenseActivation activation,
            CancellationToken cancellationToken = default);

        Task<string> GenerateExtensionRequestCodeAsync(ProductLicenseRequest request, CancellationToken cancellationToken = default);

        event EventHandler<CurrentProductLicenseChanged> CurrentLicenseChanged;
    }
}
