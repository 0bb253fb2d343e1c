using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.Configuration;
using Microsoft.AspNetCore.Http;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers;

/// <summary>
///     Represents api controller providing connectivity status of application.
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Produces("application/json")]
[Route("api/v{version:apiVersion}/connectivity")]
public sealed class ConnectivityController : ControllerBase
{
    #region Private fields
    private readonly Client _client;
    #endregion


    #region Initialization
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectivityController"/>.
    /// </summary>
    /// <param name="clientProvider">A client provider.</param>
    public ConnectivityController(IClientProvider clientProvider)
    {
        Guard.IsNotNull(clientProvider);

        // The client is taken from the provider once, when the controller is created.
        _client = clientProvider.GetClient();
    }
    #endregion


    #region Get resource
    /// <summary>
    ///     Gets a current state of connectivity status.
    /// </summary>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel HTTP request to retrieve a connectivity status.</param>
    /// <returns>A current state of connectivity status.</returns>
    [HttpGet("status")]
    [ProducesResponseType(typeof(ConnectivityMonitorStatusDTO), StatusCodes.Status200OK)]
    [ProducesErrorResponseType(typeof(ProblemDetails))]
    public async Task<ActionResult<ConnectivityMonitorStatusDTO>> GetConnectivityStatus(CancellationToken cancellationToken)
    {
        // The monitor state is read on each request; nothing here caches it between calls.
        var state = await _client.ConnectivityMonitor
            .GetStateAsync(cancellationToken)
            .ConfigureAwait(false);
        var result = new ConnectivityMonitorStatusDTO(state);

        return result;
    }
    #endregion
}
