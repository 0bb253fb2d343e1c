using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using WellaLio.API.Configuration;
using Microsoft.AspNetCore.Http;
using WellaLio.API.DTOs;

namespace WellaLio.API.Controllers;

/// <summary>
///     Represents api controller providing method for retrieving index table status and restoration of index table.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Produces("application/json")]
[Route("api/v{version:apiVersion}/index_table")]
public sealed class IndexTableController : ControllerBase
{
    #region Private fields
    private readonly Client _client;
    #endregion


    #region Initialization
    /// <summary>
    /// Initializes a new instance of the <see cref="IndexTableController"/>.
    /// </summary>
    /// <param name="clientProvider">A client provider.</param>
    public IndexTableController(IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);

        _client = clientProvider.GetClient();
    }
    #endregion


    #region Get resource
    /// <summary>
    ///     Gets a current status of index table.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve status of index table.</param>
    /// <returns>A current status of index table.</returns>
    [HttpGet("status")]
    [ProducesResponseType(typeof(IndexTableStatusDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<IndexTableStatusDTO>> GetStatus(CancellationToken cancellationToken)
    {
        // Status is read from the client itself rather than from a manager property, unlike the
        // other controllers.
        var indexTableStatus = await _client
            .GetIndexTableStatusAsync(cancellationToken)
            .ConfigureAwait(false);

        return new IndexTableStatusDTO(indexTableStatus);
    }
    #endregion


    #region Issue commands
    /// <summary>
    ///     Restores index table.
    /// </summary>
    /// <param name="mode">A mode of index table restoration.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to restore index table.</param>
    /// <returns>Nothing.</returns>
    [HttpPost("restore")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    [ProducesResponseType(typeof(Exception), StatusCodes.Status400BadRequest)]
    public async Task<NoContentResult> Restore([FromQuery] IndexTableRestorationMode mode, CancellationToken cancellationToken)
    {
        // No progress reporter is passed, so restoration progress is not reported back; the
        // request completes only after restoration finishes.
        await _client
            .RestoreIndexTableAsync(mode, progress: default, cancellationToken)
            .ConfigureAwait(false);

        // 204 is sent only after the awaited restore returns; a failure or cancellation surfaces
        // as an exception instead.
        return NoContent();
    }
    #endregion
}
