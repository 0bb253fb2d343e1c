/*
 * Wraps the api/v1/auth endpoint: SignIn posts credentials converted to a DTO, GetProfile sends an
 * authorized GET, and SignOut sends an authorized DELETE. After SignIn or SignOut succeeds, the
 * internal SignedIn or SignedOut event is raised so other code in this assembly can react. Each
 * event fires only after the response check passes, so a failed or cancelled request throws and
 * raises nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.Portos.API.Core.Models;
using CyroRex.mPOS.ApiClient.Models;
using CyroRex.mPOS.Core.DTOs;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class AuthApiClient
    {
        /// <summary>
        /// Raised with the converted AuthResult after each successful sign-in; it is internal, so
        /// only this assembly can subscribe.
        /// </summary>
        internal event Action<SignedInEventArgs> SignedIn;
        internal event Action<SignedOutEventArgs> SignedOut;

        private readonly IPortosApiClient api;

        #region Constructors

        internal AuthApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Signs in based on the provided credentials. 
        /// </summary>
        /// <param name="credentials">The user credentials used to authenticate.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A task containing the authentication information.</returns>
        public async Task<AuthResultDto> SignIn(UserCredentials credentials, CancellationToken cancellationToken)
        {
            if (credentials == null)
            {
                throw new ArgumentException(nameof(credentials));
            }

            var credentialsDto = UserCredentialsDto.Create(credentials);

            // Unlike the other calls here, this request has no SetAuthorize step.
            var result = await api
                .CreatePostRequest("api/v1/auth", credentialsDto)
                .SendAsync<AuthResultDto>(cancellationToken)
                .EnsureResponseDataAsync();

            // Reached only when EnsureResponseDataAsync did not throw, so subscribers never see a
            // failed sign-in.
            RaiseSignedIn(result);

            return result;
        }

        /// <summary>
        /// Gets the current user profile based on the authentication headers.
        /// </summary>
        public Task<UserProfileContextDto> GetProfile(CancellationToken cancellationToken)
        {
            return api.CreateGetRequest("api/v1/auth")
                .SetAuthorize()
                .SendAsync<UserProfileContextDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Signs out from the user account.
        /// </summary>
        public async Task SignOut(string accessToken, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new ArgumentNullException(nameof(accessToken));
            }

            // The accessToken argument is not sent with this request; it is only checked for
            // emptiness and then passed to the SignedOut event after the DELETE succeeds.
            await api.CreateDeleteRequest("api/v1/auth")
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();

            RaiseSignedOut(accessToken);
        }

        #endregion

        #region Private Methods

        private void RaiseSignedIn(AuthResultDto result)
        {
            // The DTO is converted to the AuthResult model before it is published; with no
            // subscribers, the null-conditional call does nothing.
            var args = new SignedInEventArgs(AuthResult.Create(result));
            
            SignedIn?.Invoke(args);
        }

        private void RaiseSignedOut(string accessToken)
        {
            var args = new SignedOutEventArgs(accessToken);

            SignedOut?.Invoke(args);
        }
        
        #endregion
    }
}
