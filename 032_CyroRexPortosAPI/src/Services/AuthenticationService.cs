/*
 * Issues and renews bearer sessions. LogIn authenticates the credentials into a user profile and
 * wraps it in a PortosPrincipal. It then creates a session holding a refresh token that is bound
 * to the request's IP address and expires after the requested time to live, and issues an access
 * token for that session. Refresh reads the session id out of the access token, finds the session
 * and the presented refresh token, and rotates that token for a new pair. LogOut and GetProfile
 * both work by user name and device name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Authentication.JWT;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Exceptions;
using CyroRex.Portos.API.Models;

namespace CyroRex.Portos.API.Services
{
    public sealed class AuthenticationService : IAuthenticationService
    {
        private readonly ICredentialsAuthenticationService credentialsAuthService;
        private readonly IUserProfileProvider userProfileProvider;
        private readonly ISessionManager sessionManager;
        private readonly ITokenManager tokenManager;

        public AuthenticationService(      
            ICredentialsAuthenticationService credentialsAuthService,
            IUserProfileProvider userProfileProvider,
            ISessionManager sessionManager,
            ITokenManager tokenManager)
        {
            // Every dependency is required, so a null one fails at construction rather than on
            // first use.
            this.credentialsAuthService = credentialsAuthService ?? throw new ArgumentNullException(nameof(credentialsAuthService));
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.sessionManager = sessionManager ?? throw new ArgumentNullException(nameof(sessionManager));
            this.tokenManager = tokenManager ?? throw new ArgumentNullException(nameof(tokenManager));
        }

        #region IAuthenticationService

        public async Task<AuthResult> LogIn(LogInRequest request, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            // If Authenticate throws, no session or token is created.
            var userProfile = await credentialsAuthService.Authenticate(request.Credentials, cancellationToken);
            var identity = PortosIdentity.Create(userProfile, "Bearer");
            var user = new PortosPrincipal(identity);

            // A single now value feeds the refresh token's issue time, its expiry and the session
            // start, so all three agree. For example, a TimeToLive of 30 minutes at 10:00 gives an
            // expiresAt of 10:30.
            var now = DateTime.Now;
            var expiresAt = now.Add(request.TimeToLive);
            var refreshToken = tokenManager.IssueRefreshToken(32);
            var sessionRefreshToken = new SessionRefreshToken(refreshToken, now, expiresAt, request.IPAddress);
                        
            var createSessionContext = new CreateSessionContext(user, sessionRefreshToken)
            {
                StartedAt = now,
                TimeToLive = request.TimeToLive
            };
            var session = await sessionManager.CreateSession(createSessionContext, cancellationToken);            
            // The access token is built from the session that CreateSession returns, not from the
            // context that was passed in.
            var accessToken = tokenManager.IssueAccessToken(session);
            return new AuthResult(userProfile, accessToken, refreshToken);
        }

        public async Task<UserProfileContext> GetProfile(UserIdentity user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            return await userProfileProvider.Get(user.UserName, user.DeviceName, cancellationToken);
        }

        public async Task<RefreshTokenResult> Refresh(RefreshTokenRequest request, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));
           
            // Retrieve session
            var sessionId = tokenManager.ParseSessionId(request.AccessToken);
            // An id that matches no session ends in SessionException. A refresh token the session
            // doesn't hold, or one that fails IsValid for the caller's IP address, ends in
            // TokenException.
            var session = await sessionManager.GetSessionById(sessionId, cancellationToken);
                        
            if(session != null)
            {
                // Retrieve session refresh token
                var sessionRefreshToken = session.FindRefreshToken(request.RefreshToken);
                if(sessionRefreshToken is null)
                {
                    throw new TokenException("Refresh token was not found.");
                }

                // Validate refresh token
                var isValid = sessionRefreshToken.IsValid(request.IPAddress);
                if (isValid)
                {
                    var now = DateTime.Now;

                    // Remove used refresh token
                    session.RefreshTokens.Remove(sessionRefreshToken);
                    
                    // Refresh session
                    session.SetExpiration(request.TimeToLive);
                    session.LastAccessAt = now;
                    
                    var refreshToken = tokenManager.IssueRefreshToken(32);
                    // The access token is issued after SetExpiration and LastAccessAt have been
                    // updated, so it is built from the refreshed session.
                    var accessToken = tokenManager.IssueAccessToken(session);                    
                    var expiresAt = now.Add(request.TimeToLive);

                    sessionRefreshToken = new SessionRefreshToken(refreshToken, now, expiresAt, request.IPAddress);
                    // Only the presented token is swapped, and any other refresh tokens in
                    // session.RefreshTokens stay in place.
                    session.RefreshTokens.Add(sessionRefreshToken);

                    return new RefreshTokenResult(accessToken, refreshToken);
                }
                else
                {
                    throw new TokenException("Invalid refresh token.");
                }
            }
            else
            {
                throw new SessionException($"Session '{sessionId}' was not found.");
            }
        }

        public async Task LogOut(UserIdentity user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));

            // The session is removed by user name and device name, so the access token used for
            // this call is not consulted.
            await sessionManager.RemoveSession(user.UserName, user.DeviceName, cancellationToken);
        }

        #endregion
    }
}
