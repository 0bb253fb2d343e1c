using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.ApiClient;

/// <summary>
///     Represents a client for Portos License API.
/// </summary>
public sealed class LicenseApiClient
{
    /// <summary>
    /// All requests go through this shared client.
    /// </summary>
    private readonly IPortosApiClient api;

    /// <summary>
    /// A null api fails at construction.
    /// </summary>
    internal LicenseApiClient(IPortosApiClient api) => this.api = api ?? throw new ArgumentNullException(nameof(api));

    /// <summary>
    ///     Gets current license info.
    /// </summary>
    /// <returns>
    ///     The returned asynchronous task yields the license info on completion.
    /// </returns>
    public Task<LicenseDto?> GetAsync(CancellationToken cancellationToken)
    {
        // None of the licence calls adds SetAuthorize, so they are sent without the authorization
        // step.
        return
            api.CreateGetRequest("api/v2/license")
                .SendAsync<LicenseDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Generates a new license request code.
    /// </summary>
    /// <param name="request">The license request data to use in generating a new license request code.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the license request code on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="request" /> is <see langword="null" />.
    /// </exception>
    public Task<string?> GetRequestCodeAsync(ProductLicenseRequest request, CancellationToken cancellationToken)
    {
        // The null check has to come before the DTO is built from the request.
        if (request is null)
            throw new ArgumentNullException(nameof(request));

        // The model is wrapped in its DTO form before sending; the caller's object is not sent
        // directly.
        var requestDto = new ProductLicenseRequestDto(request);

        // The response body is read as a string, which holds the request code.
        return
            api.CreatePostRequest("api/v2/license/getrequestcode", requestDto)
                .SendAsync<string>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Activates application.
    /// </summary>
    /// <param name="activation">The license activation data.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the license info on activation.
    /// </returns>
    public Task<LicenseDto?> ActivateAsync(ProductLicenseActivation activation, CancellationToken cancellationToken)
    {
        // activation has no null check, so a null value reaches the DTO constructor.
        var activationData = new ProductLicenseActivationDto(activation);

        return
            api.CreatePostRequest("api/v2/license/activate", activationData)
                .SendAsync<LicenseDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }
}
