using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using WellaLio.API.Configuration;
using Microsoft.AspNetCore.Http;
using WellaLio.API.DTOs;

namespace WellaLio.API.Controllers;

/// <summary>
///     Represents api controller which provides CRUD operations on <see cref="WellaLio.License"/>.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/license")]
public sealed class LicenseController : ControllerBase
{
    #region Private fields
    private readonly Client _client;
    #endregion


    #region Initialization
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseController"/>.
    /// </summary>
    /// <param name="clientProvider">A client provider.</param>
    public LicenseController(IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);

        _client = clientProvider.GetClient();
    }
    #endregion


    #region Actions
    /// <summary>
    ///     Verifies license against garleLia servers.
    /// </summary>
    /// <param name="force">Indicates whether verification will be forced.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to verify a license.</param>
    /// <returns>A result of license verification against garleLia servers.</returns>
    [HttpPost("verify")]
    public async Task<LicenseVerificationResultDTO> VerifyAsync([FromQuery] bool force = false, CancellationToken cancellationToken = default)
    {
        // When force is absent from the query it defaults to false, and the flag is passed to the
        // client unchanged.
        var verificationResult = await _client
            .VerifyLicenseAsync(force, cancellationToken)
            .ConfigureAwait(false);
        // The client result is wrapped in a DTO; this controller declares no JSON Produces
        // attribute, so output formatting follows content negotiation.
        var result = new LicenseVerificationResultDTO(verificationResult);

        return result;
    }
    #endregion
}
