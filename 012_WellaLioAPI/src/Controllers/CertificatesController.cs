using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using WellaLio.API.Configuration;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Controllers.Examples;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.DTOs.Queries;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers;

/// <summary>
///     Represents api controller which provides CRUD operations on <see cref="WellaLio.Certificate"/>s.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Produces("application/json")]
[Route("api/v{version:apiVersion}/certificates")]
public class CertificatesController : ControllerBase
{
    #region Private fields
    /// <summary>
    /// Resolved once per controller instance, so every action in a request uses the same client
    /// taken from the provider at construction.
    /// </summary>
    private readonly Client _client;
    #endregion


    #region Initialization
    /// <summary>
    /// Initializes a new instance of the <see cref="CertificatesController"/>.
    /// </summary>
    /// <param name="clientProvider">A client provider.</param>
    public CertificatesController(IClientProvider clientProvider)
    {
        // Fails construction with an ArgumentNullException before GetClient is reached, so a
        // missing registration surfaces as a clear error instead of a null dereference.
        Guard.IsNotNull(clientProvider);

        _client = clientProvider.GetClient();
    }
    #endregion


    #region Get resources
    /// <summary>
    ///     Gets a list of certificates.
    /// </summary>
    /// <param name="filter">A certificate filter to take everything.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve all certificates.</param>
    /// <returns>A list of certificates</returns>
    [HttpGet]
    [ProducesResponseType(typeof(IReadOnlyList<CertificateInfoDTO>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [ProducesErrorResponseType(typeof(IApiProblemDetails))]
    [SwaggerResponseExample(StatusCodes.Status400BadRequest, typeof(Examples.CertificatesControllerExamples.GetOrGetAllBadRequestExample))]
    [SwaggerResponseExample(StatusCodes.Status500InternalServerError, typeof(Examples.CertificatesControllerExamples.InternalServerErrorExample))]
    public async Task<IReadOnlyList<CertificateInfoDTO>> GetAllCertificates([FromQuery] CertificateFilterDTO filter, CancellationToken cancellationToken)
    {
        // The filter is bound from the query string; the guard rejects a null filter before it is
        // converted into a certificate query.
        Guard.IsNotNull(filter);

        // The DTO is turned into the client's own filter type here, so the manager never sees
        // transport types.
        var certificateQuery = filter.ToCertificateFilter();
        var certificatesInfo = await _client.CertificateManager
            .FindLatestCertificateInfoAsync(certificateQuery, cancellationToken)
            .ConfigureAwait(false);
        // Each returned certificate info is wrapped in its own DTO; an empty result from the
        // manager yields an empty list and a 200 response, not a 404.
        var result = certificatesInfo
            .Select(certificateInfo => new CertificateInfoDTO(certificateInfo))
            .ToReadOnlyCollection();

        return result;
    }


    /// <summary>
    ///     Gets the latest certificate specified via <paramref name="filter"/>.
    /// </summary>
    /// <param name="filter">A filter by which the latest certificate for <see cref="CashRegisterCode"/> will be retrieved.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve the latest certificate.</param>
    /// <returns>The latest certificate specified via <paramref name="filter"/>.</returns>
    [HttpGet("latest")]
    [ProducesResponseType(typeof(CertificateInfoDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesErrorResponseType(typeof(IApiProblemDetails))]
    [SwaggerResponseExample(StatusCodes.Status400BadRequest, typeof(Examples.CertificatesControllerExamples.GetOrGetAllBadRequestExample))]
    [SwaggerResponseExample(StatusCodes.Status500InternalServerError, typeof(Examples.CertificatesControllerExamples.InternalServerErrorExample))]
    public async Task<ActionResult<CertificateInfoDTO>> GetLatestCertificate([FromQuery] CashRegisterCodeFilterDTO filter, CancellationToken cancellationToken)
    {
        Guard.IsNotNull(filter);

        // This overload takes only the cash register code, unlike the list action which passes a
        // full filter.
        var certificateInfo = await _client.CertificateManager
            .FindLatestCertificateInfoAsync(filter.CashRegisterCode, cancellationToken)
            .ConfigureAwait(false);

        // A null result means no certificate matched the code; it is mapped to 404 instead of
        // returning an empty 200 body.
        if (certificateInfo is not null)
        {
            var certificateInfoDTO = new CertificateInfoDTO(certificateInfo);

            return certificateInfoDTO;
        }

        // Returned without a problem body, which is why the 404 response type above declares no
        // payload type.
        return NotFound();
    }


    /// <summary>
    ///     Gets the latest certificate for ORP which contains <paramref name="filter"/>.<see cref="CashRegisterCodeFilterDTO.CashRegisterCode">CashRegisterCode</see> and isn't both expired and revoked.
    /// </summary>
    /// <param name="filter">A filter by which the latest certificate for <see cref="CashRegisterCode"/> will be retrieved.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve the latest valid certificate.</param>
    /// <returns>The latest certificate for ORP which contains <paramref name="filter"/>.<see cref="CashRegisterCodeFilterDTO.CashRegisterCode">CashRegisterCode</see> and isn't both expired and revoked.</returns>
    [HttpGet("valid/latest")]
    [ProducesResponseType(typeof(CertificateInfoDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesErrorResponseType(typeof(IApiProblemDetails))]
    [SwaggerResponseExample(StatusCodes.Status400BadRequest, typeof(Examples.CertificatesControllerExamples.GetOrGetAllBadRequestExample))]
    [SwaggerResponseExample(StatusCodes.Status500InternalServerError, typeof(Examples.CertificatesControllerExamples.InternalServerErrorExample))]
    public async Task<ActionResult<CertificateInfoDTO>> GetLatestValidCertificate([FromQuery] CashRegisterCodeFilterDTO filter, CancellationToken cancellationToken)
    {
        Guard.IsNotNull(filter);

        // Differs from the plain latest lookup only in calling the valid-certificate query; the
        // null-to-404 handling below is the same.
        var certificateInfo = await _client.CertificateManager
            .FindLatestValidCertificateInfoAsync(filter.CashRegisterCode, cancellationToken)
            .ConfigureAwait(false);

        if (certificateInfo is not null)
        {
            var certificateInfoDTO = new CertificateInfoDTO(certificateInfo);

            return certificateInfoDTO;
        }

        return NotFound();
    }
    #endregion


    #region Actions
    /// <summary>
    ///     Adds a new certificate to GarleLia CertificatesStore.
    /// </summary>
    /// <param name="certificateData">A certificate data to be added to certificates store.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to add a certificate to certificates store.</param>
    /// <returns>A result of addition of a certificate to the certificates store.</returns>
    [HttpPost]
    [Consumes("application/json")]
    [ProducesResponseType(typeof(CertificateInfoDTO), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiValidationProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(IApiProblemDetails), StatusCodes.Status500InternalServerError)]
    [ProducesErrorResponseType(typeof(IApiProblemDetails))]
    [SwaggerRequestExample(typeof(CertificateDTO), typeof(Examples.CertificatesControllerExamples.PostExample))]
    [SwaggerResponseExample(StatusCodes.Status400BadRequest, typeof(Examples.CertificatesControllerExamples.PostBadRequestExample))]
    [SwaggerResponseExample(StatusCodes.Status500InternalServerError, typeof(Examples.CertificatesControllerExamples.InternalServerErrorExample))]
    public async Task<CertificateInfoDTO> PostCertificate(CertificateDTO certificateData, CancellationToken cancellationToken)
    {
        // Thrown before CreateCertificateData, so a missing body never reaches the certificate
        // store.
        if (certificateData is null) throw new ArgumentNullException(nameof(certificateData));

        var certData = certificateData.CreateCertificateData();
        // The response is built from the info returned by the store, not from the posted data, so
        // it reflects what was actually stored.
        var certInfo = await _client.CertificateManager
          .AddCertificateAsync(certData, cancellationToken)
          .ConfigureAwait(false);

        var result = new CertificateInfoDTO(certInfo);
        return result;
    }
    #endregion
}
