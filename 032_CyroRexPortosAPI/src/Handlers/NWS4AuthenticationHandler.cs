/*
 * Authenticates requests whose Authorization header uses the NWS4 signing scheme. The header is
 * parsed and its credential is looked up as an API key. The request signature is checked against
 * that key's client secret, and the signed timestamp must fall within the configured window. The
 * key's user and device are then loaded into a PortosPrincipal ticket. A header that is missing,
 * of another scheme or unparsable yields NoResult so that other handlers may try; failures after
 * parsing yield Fail.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.WebApiCompatShim;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Core.Authentication.NWS4;
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.Portos.API.Handlers
{
    public sealed class NWS4AuthenticationHandler : AuthenticationHandler<NWS4AuthenticationOptions>
    {
        private readonly SignerForAuthorizationHeader signer;
        private readonly IUserProfileProvider userProfileProvider;
        private readonly IApiKeyStorage apiKeyStorage;

        public NWS4AuthenticationHandler(IOptionsMonitor<NWS4AuthenticationOptions> options,
            ILoggerFactory logger, 
            UrlEncoder encoder, 
            ISystemClock clock, 
            IUserProfileProvider userProfileProvider, 
            IApiKeyStorage apiKeyStorage) 
            : base(options, logger, encoder, clock)
        {
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.apiKeyStorage = apiKeyStorage ?? throw new ArgumentNullException(nameof(apiKeyStorage));

            // One signer is created per handler instance and serves both the scheme check and
            // signature validation.
            signer = new SignerForAuthorizationHeader();
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // The ASP.NET Core request is viewed as an HttpRequestMessage so the signer can work
            // on it.
            var httpRequestMessage = Context.GetHttpRequestMessage();
            
            return await HandleAuthenticateAsync(httpRequestMessage, Context.RequestAborted);
        }

        private async Task<AuthenticateResult> HandleAuthenticateAsync(HttpRequestMessage httpRequestMessage, CancellationToken cancellationToken)
        {
            var authHeader = httpRequestMessage.Headers.Authorization?.ToString();
            
            if (string.IsNullOrEmpty(authHeader))
                return AuthenticateResult.NoResult();
            
            // A header of some other scheme is not an error here; NoResult leaves it to other
            // handlers.
            var canValidateSignature = signer.CanValidateSignature(authHeader);
            
            if (!canValidateSignature)
                return AuthenticateResult.NoResult();
            
            AuthenticationHeaderContext headerContext;

            try
            {
                headerContext = AuthenticationHeaderContext.Parse(authHeader);
            }
            catch (Exception ex)
            {
                Logger.LogInformation(ex, "Unable to parse NWS4 authentication header.");
                return AuthenticateResult.NoResult();
            }

            // This lookup and the profile load below both use the request-aborted token, because
            // the caller passes that same token in.
            var apiKey = await apiKeyStorage.GetByClientId(headerContext.Credential, Context.RequestAborted);

            // A missing or inactive key falls through to the final Fail, which uses the same text
            // as a bad signature.
            if (apiKey != null && apiKey.IsActive)
            {
                try
                {
                    // Any exception thrown by validation is treated as a bad signature.
                    await signer.ValidateSignatureAsync(httpRequestMessage, apiKey.ClientSecret);
                }
                catch (Exception ex)
                {
                    Logger.LogInformation(ex, "Unable to validate NWS4 credentials.");
                    return AuthenticateResult.Fail("Invalid credentials.");
                }

                // The timestamp check runs only after the signature has passed. With a 300-second
                // window and clock time T, accepted timestamps run from T−300 s to T+300 s
                // inclusive; anything outside that range fails.
                var requestTimeWindowSeconds = Options.RequestTimeWindow.TotalSeconds;
                var nowTimeStamp  = Clock.UtcNow;
                var timeStamp = headerContext.GetUtcDateTime();
                var isOutOfTimeWindow = timeStamp < nowTimeStamp.AddSeconds(-requestTimeWindowSeconds) ||
                                        timeStamp > nowTimeStamp.AddSeconds(+requestTimeWindowSeconds);

                if (isOutOfTimeWindow)
                {
                    Logger.LogInformation("NWS4 authentication request timed out ({timeout}).", requestTimeWindowSeconds);
                    return AuthenticateResult.Fail("Request timed out.");
                }
                
                UserProfileContext userProfile;
                
                try
                {
                    userProfile = await userProfileProvider.Get(apiKey.UserName, apiKey.DeviceName, cancellationToken);
                }
                catch (Exception ex)
                {
                    // Profile failures are logged at Error level, unlike the Information level
                    // used for credential problems.
                    Logger.LogError(ex, "Failed to create user profile for {userName}@{deviceName}.", apiKey.UserName, apiKey.DeviceName);
                    return AuthenticateResult.Fail("Failed to create user profile.");
                }
                
                // The identity and the ticket take the scheme name from the parsed header, not
                // from NWS4AuthenticationDefaults.
                var identity = PortosIdentity.Create(userProfile, headerContext.Scheme);
                var principal = new PortosPrincipal(identity);
                var ticket = new AuthenticationTicket(principal, headerContext.Scheme);
                return AuthenticateResult.Success(ticket);
            }

            return AuthenticateResult.Fail("Invalid credentials.");
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            var scheme = NWS4AuthenticationDefaults.AuthenticationScheme;
            // Sets the WWW-Authenticate header before the base challenge, which writes the 401
            // status.
            Response.Headers["WWW-Authenticate"] = $"{scheme} realm=\"{Options.Realm}\", charset=\"UTF-8\"";
            return base.HandleChallengeAsync(properties);
        }

        protected override Task HandleForbiddenAsync(AuthenticationProperties properties)
        {
            return base.HandleForbiddenAsync(properties);
        }
    }
}
