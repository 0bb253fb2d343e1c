/*
 * Handles session endpoints. POST logs in with credentials, the session time-to-live from
 * ApiSettings and the caller's remote IP address. GET returns the profile of the authenticated
 * caller. POST refresh exchanges a token pair for a new session using the same time-to-live and
 * IP. DELETE logs the caller out. Only GET carries [Authorize], so login, refresh and logout can
 * be called anonymously.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.API.Infrastructure.Configuration;
using CyroRex.Portos.API.Models;
using CyroRex.Portos.API.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("api/[controller]")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [Produces("application/json")]
    public class AuthController : CustomControllerBase
    {
        private readonly IAuthenticationService authService;
        private readonly ApiSettings apiSettings;

        public AuthController(
            IAuthenticationService authService,
            IOptions<ApiSettings> apiSettings)
            : base()
        {
            this.authService = authService ?? throw new ArgumentNullException(nameof(authService));
            // Settings are read once here. Their Sessions.TimeToLive is used by both login and
            // refresh.
            this.apiSettings = apiSettings.Value ?? throw new ArgumentNullException(nameof(apiSettings));
        }

        [HttpPost]
        [ProducesResponseType(typeof(AuthResultDto), StatusCodes.Status200OK)]
        [Consumes("application/json")]
        public async Task<ActionResult<AuthResultDto>> Post(UserCredentialsDto credentialsDto, CancellationToken cancellationToken)
        {
            var credentials = credentialsDto?.ToModel();
            var timeToLive = apiSettings.Sessions.TimeToLive;
            // The IP address is taken from the connection of the current request and travels with
            // the login request.
            var logInContext = new LogInRequest(credentials, timeToLive) { IPAddress = HttpContext.Connection.RemoteIpAddress };
            var authResult = await authService.LogIn(logInContext, cancellationToken);
            // The returned DTO is wrapped implicitly into a 200 response.
            return authResult.ToAuthResultDto();
        }

        [Authorize]
        [HttpGet]
        [ProducesResponseType(typeof(UserProfileContextDto), StatusCodes.Status200OK)]
        public async Task<ActionResult<UserProfileContextDto>> Get(CancellationToken cancellationToken)
        {
            Principal.RequireAuthentication();

            // The caller's identity is converted into the UserIdentity used to look up the
            // profile.
            var userIdentity = mPOS.Core.Models.Security.UserIdentity.Create(Principal.GetIdentity());
            var profile = await authService.GetProfile(userIdentity, cancellationToken);
            return Ok(UserProfileContextDto.Create(profile));
        }

        /// <param name="cancellationToken">Propagates notification that operations should be cancelled.</param>
        /// <returns>Refresh token result.</returns>
        [HttpPost("refresh"), Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<Core.Models.RefreshTokenResult>> Refresh(Core.Models.RefreshTokenRequest request, CancellationToken cancellationToken)
        {
            var timeToLive = apiSettings.Sessions.TimeToLive;
            // The client's TokenId is sent as the access token, alongside the refresh token, the
            // configured time-to-live and the caller's IP.
            var refreshTokenRequest = new Models.RefreshTokenRequest
            {
                AccessToken = request.TokenId,
                RefreshToken = request.RefreshToken,
                TimeToLive = timeToLive,
                IPAddress = HttpContext.Connection.RemoteIpAddress
            };
            var result = await authService.Refresh(refreshTokenRequest, cancellationToken);
            return Ok(result.ToRefreshTokenResult());
        }

        [HttpDelete]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task Delete(CancellationToken cancellationToken)
        {
            // An anonymous call does nothing and still ends with an empty 200. An authenticated
            // caller's session is identified by user name and device name.
            if (Principal.Identity?.IsAuthenticated ?? false)
            {
                var userIdentity = new mPOS.Core.Models.Security.UserIdentity(Principal.Identity.UserName, Principal.Identity.DeviceName);
                await authService.LogOut(userIdentity, cancellationToken);
            }
        }
    }
}
