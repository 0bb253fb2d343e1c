/*
 * Authenticates ASP.NET Core requests that carry an NWS2 signed Authorization header. The request
 * is converted to an HttpRequestMessage and the header is parsed. The client id it names is looked
 * up in IApiKeyStorage, and the signature is checked against that key's secret before the
 * timestamp and nonce go to ReplayRequestVerfier. A user profile is loaded and wrapped in a
 * PortosPrincipal for the ticket only after all of these checks pass. Headers this scheme cannot
 * handle yield NoResult, so other schemes may still run, while known clients that fail a check
 * yield Fail. Challenges add a WWW-Authenticate header naming the scheme and realm.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.WebApiCompatShim;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CyroRex.Math;
using CyroRex.mPOS.API.Infrastructure.Authentication.NWS2;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Core.Models;
using System;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Handlers
{
    public class NWS2AuthenticationHandler : AuthenticationHandler<NWS2AuthenticationOptions>
    {
        private readonly IUserProfileProvider userProfileProvider;
        private readonly IApiKeyStorage apiKeyStorage;
        private readonly NWS2SignerForAuthorizationHeader signer;
        private readonly ReplayRequestVerfier replayRequestVerifier;

        public NWS2AuthenticationHandler(IOptionsMonitor<NWS2AuthenticationOptions> options,
            ILoggerFactory logger,
            UrlEncoder encoder,
            ISystemClock clock,
            IUserProfileProvider userProfileProvider,
            IApiKeyStorage apiKeyStorage) : base(options, logger, encoder, clock)
        {
            if (options is null) throw new ArgumentNullException(nameof(options));
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.apiKeyStorage = apiKeyStorage ?? throw new ArgumentNullException(nameof(apiKeyStorage));

            // RequestMaxAge is read once from CurrentValue here, so this instance keeps the window
            // it was built with even if the options change later.
            replayRequestVerifier = new ReplayRequestVerfier(clock, options.CurrentValue.RequestMaxAge);
            signer = new NWS2SignerForAuthorizationHeader();
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var httpRequestMessage = Context.GetHttpRequestMessage();
            return await HandleAuthenticateAsync(httpRequestMessage, Context.RequestAborted);
        }

        private async Task<AuthenticateResult> HandleAuthenticateAsync(HttpRequestMessage httpRequestMessage, CancellationToken cancellationToken)
        {
            // This is null when the request has no Authorization header, which gives NoResult
            // below.
            string authHeader = httpRequestMessage.Headers.Authorization?.ToString();
            if (string.IsNullOrEmpty(authHeader))
                return AuthenticateResult.NoResult();
            bool canValidateSignature = signer.CanValidateSignature(authHeader);
            if (!canValidateSignature)
                return AuthenticateResult.NoResult();

            NWS2AuthenticationHeaderContext headerContext;
            try
            {
                headerContext = NWS2AuthenticationHeaderContext.Parse(authHeader);
            }
            catch (Exception ex)
            {
                Logger.LogInformation(ex, "Unable to parse NWS2 authentication header.");
                return AuthenticateResult.NoResult();
            }

            ApiKey apiKey = await apiKeyStorage.GetByClientId(headerContext.Credential, Context.RequestAborted);
            // An unknown or inactive client id falls through to the Fail at the end of the method.
            if (apiKey != null && apiKey.IsActive)
            {
                try
                {
                    // Any exception thrown by the signer counts as a signature failure; the
                    // exception is logged, but the caller only gets a generic message.
                    await signer.ValidateSignatureAsync(httpRequestMessage, apiKey.ClientSecret);
                }
                catch (Exception ex)
                {
                    Logger.LogInformation(ex, "Unable to validate NWS2 credentials.");
                    return AuthenticateResult.Fail("Invalid credentials.");
                }

                // This runs after signature validation because the verifier stores each accepted
                // nonce; checking first would let a request with a bad signature record its nonce.
                // DateTime.Parse throws on text it cannot read, and that exception is not caught
                // in this method.
                var timeStamp = DateTime.Parse(headerContext.Timestamp);
                bool isReplayRequest = replayRequestVerifier.IsReplayRequest(headerContext.Nonce, timeStamp);
                if (isReplayRequest)
                {
                    Logger.LogInformation("Replay request detected for nonce {nonce}.", headerContext.Nonce);
                    return AuthenticateResult.Fail("Invalid request.");
                }

                mPOS.Core.Models.UserProfileContext userProfile;
                try
                {
                    userProfile = await userProfileProvider.Get(apiKey.UserName, apiKey.DeviceName, Context.RequestAborted);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to create user profile for {userName}@{deviceName}.", apiKey.UserName, apiKey.DeviceName);
                    return AuthenticateResult.Fail("Failed to create user profile.");
                }

                // The identity and the ticket use the scheme text from the parsed header, not
                // NWS2AuthenticationDefaults.AuthenticationScheme.
                var identity = PortosIdentity.Create(userProfile, headerContext.Scheme);
                var principal = new PortosPrincipal(identity);

                var authenticationTicket = new AuthenticationTicket(principal, headerContext.Scheme);
                return AuthenticateResult.Success(authenticationTicket);
            }

            return AuthenticateResult.Fail("Invalid credentials.");
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            var authenticationSchemeName = NWS2AuthenticationDefaults.AuthenticationScheme;
            // With Realm set to R the value is <scheme> realm="R", charset="UTF-8"; an unset Realm
            // is null and concatenates as an empty string, giving realm="".
            Response.Headers["WWW-Authenticate"] = authenticationSchemeName + " realm=\"" + Options.Realm + "\", charset=\"UTF-8\"";

            return base.HandleChallengeAsync(properties);
        }

        protected override Task HandleForbiddenAsync(AuthenticationProperties properties)
        {
            return base.HandleForbiddenAsync(properties);
        }
    }
}
