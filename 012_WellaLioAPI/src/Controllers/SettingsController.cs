/*
 * Serves the application settings over HTTP through the injected settings service: GET loads the
 * current configuration and returns it, and PUT saves the posted configuration and then loads it
 * again. Both actions answer with what the service loads, not with the request body, so the client
 * sees the stored state after the call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

using WellaLio.API.Configuration;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.Settings;

using Swashbuckle.AspNetCore.Annotations;

namespace WellaLio.API.Controllers;

/// <summary>
///     <para> Umožňuje čítať a zapisovať nastavenia aplikácie. </para>
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/settings")]
[Produces("application/json")]
public sealed class SettingsController : ControllerBase
{
    /// <summary>
    /// Both dependencies are checked for null here and throw ArgumentNullException, so the actions
    /// can use the properties without further checks.
    /// </summary>
    public SettingsController(ISettingsService settings, ILogger<SettingsController> logger)
    {
        Settings = settings ?? throw new ArgumentNullException(nameof(settings));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    private ISettingsService Settings { get; }

    private ILogger<SettingsController> Logger { get; }

    /// <summary>
    /// Vráti nastavenia aplikácie.
    /// </summary>
    [HttpGet]
    [ProducesResponseType(typeof(ApiConfigurationDto), 200)]
    [ProducesErrorResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails))]
    public async Task<ActionResult<ApiConfigurationDto>> GetAsync(CancellationToken cancellationToken = default)
    {
        ApiConfigurationDto settings = await Settings.LoadAsync(cancellationToken);

        return Ok(settings);
    }

    /// <summary>
    /// Zapíše do nastavení aplikácie.
    /// </summary>
    [HttpPut]
    [ProducesResponseType(typeof(ApiConfigurationDto), 200)]
    [ProducesErrorResponseType(typeof(Microsoft.AspNetCore.Mvc.ProblemDetails))]
    [ProducesResponseType(typeof(ApiValidationProblemDetails), 400)]
    [SwaggerOperation(
        Description = "Neuvedené hodnoty budú nahradené poslednými uloženými."
    )]
    public async Task<ActionResult<ApiConfigurationDto>> Put([FromBody] ApiConfigurationDto configurationDto, CancellationToken cancellationToken = default)
    {
        // Saving must come before loading; in the other order the response would show the settings
        // as they were before this write.
        await Settings.SaveAsync(configurationDto, cancellationToken);

        // Returning the reloaded settings rather than configurationDto gives the client what the
        // service actually holds after the save.
        ApiConfigurationDto settings = await Settings.LoadAsync(cancellationToken);

        return Ok(settings);
    }
}
