/*
 * Reports product identity. GetInfo combines the client's product info with this API's own name
 * and informational version. GetPpekkInfo returns a fixed protocol identifier whose version comes
 * from Constants.PPEKK, without contacting the client.
 */
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers;

[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/product")]
[Produces(MediaTypeNames.Application.Json)]
public sealed class ProductController : ControllerBase
{
    private readonly Client _client;

    /// <summary>
    /// Inicializuje novú inštanciu triedy <see cref="ProductController"/>.
    /// </summary>
    /// <param name="clientProvider">Poskytovateľ klienta.</param>
    public ProductController(IClientProvider clientProvider)
    {
        // A null provider throws before the client is read. The client is taken once per
        // controller instance.
        Guard.IsNotNull(clientProvider);
        _client = clientProvider.GetClient();
    }

    /// <summary>
    /// Získa základné informácie o garleLia produkte.
    /// </summary>
    /// <param name="cancellationToken">Token, ktorý je možné použiť pre zrušenie požiadavky.</param>
    /// <returns>Informácie o garleLia produkte.</returns>
    [HttpGet("info")]
    [ProducesResponseType(typeof(GarleLiaProductInfoDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<GarleLiaProductInfoDTO>> GetInfo(CancellationToken cancellationToken)
    {
        // An already aborted request throws OperationCanceledException before the client is
        // called.
        cancellationToken.ThrowIfCancellationRequested();

        GarleLiaProductInfo productInfo = await _client.GetProductInfoAsync(cancellationToken).ConfigureAwait(false);

        // This can be null; the null-conditional then leaves Version null rather than throwing.
        var apiProductVersion = Program.GetInformationalVersion();
        var apiProductId = new ProductIdDTO { Name = "Portos garleLia API", Version = apiProductVersion?.ToString() };

        var productInfoDTO = new GarleLiaProductInfoDTO(apiProductId, productInfo);

        ActionResult<GarleLiaProductInfoDTO> result = new(productInfoDTO);
        return result;
    }

    /// <summary>
    /// Vráti informácie o aplikačnom protokole na komunikáciu s pokladnicou
    /// </summary>
    /// <seealso cref="WellaLio.Constants.PPEKK"/>
    [HttpGet("info/ppekk")]
    [ProducesResponseType(typeof(ProductIdDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public Task<ActionResult<ProductIdDTO>> GetPpekkInfo(CancellationToken cancellationToken)
    {
        // Cancellation is the only check here, since nothing else can fail or wait.
        cancellationToken.ThrowIfCancellationRequested();

        var productId = new ProductId("CyroRex garleLia", Constants.PPEKK.Version);
        var dto = new ProductIdDTO(productId);
        ActionResult<ProductIdDTO> result = new(dto);

        // The work is synchronous, so the result is wrapped in an already completed task to match
        // the asynchronous action signature.
        return Task.FromResult(result);
    }
}
