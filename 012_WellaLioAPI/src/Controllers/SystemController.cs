using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.Features;
using Swashbuckle.AspNetCore.Annotations;

namespace WellaLio.API.Controllers;

/// <summary>
///     <para> Umožňuje čítať stav služby a restartovať API bez reštartovania služby prostredníctvom operačného systému. </para>
/// </summary>
[ApiVersion("1.0")]
[ApiController]
[Route("api/v{version:apiVersion}/system")]
public sealed class SystemController : ControllerBase
{
    /// <summary>
    /// Restartuje API v rámci jedného procesu, bez opätovného vytvárania procesu. Umožňuje aktualizovať adresy
    /// na ktorých počúva Web API server.
    /// </summary>
    [HttpHead("restart")]
    [HttpPost("restart")]
    [ProducesResponseType(204)]
    [SwaggerOperation(
        Description = "Umožňuje reštartovať API službu na aplikačnej úrovni, bez nutnosti reštartovať aplikáciu na úrovni operačného systému," +
                      " prostredníctvom Windows služby, resp. macOS daemon."
    )]
    public async Task RestartAsync()
    {
        // HEAD lets a caller check that the restart endpoint exists without triggering a restart;
        // it returns 204 with no side effect.
        bool isHeadRequest = Request.Method == HttpMethods.Head;
        
        if (isHeadRequest)
            return;

        // The feature is read from the request features; if the host did not register it, this is
        // null and the call below throws.
        IRestartHostFeature feature = HttpContext.Features.Get<IRestartHostFeature>();

        // The host restarts inside the same process, which allows updated listening addresses to
        // take effect.
        await feature.RestartAsync().ConfigureAwait(false);
    }
}
