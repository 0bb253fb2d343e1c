/*
 * Keeps the signed-in user and access token for the application and announces changes through the
 * event aggregator. Signing in sends the credentials plus the configured device name, stores the
 * returned token and sets the user. Signing out sends the stored token and then clears both. Each
 * change of user publishes the new user first and the authentication flag second.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Events;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.ApiClient;
using CyroRex.Portos.API.Core.Models;
using Prism.Events;


namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class AuthService : IAuthService {

        private string accessToken;
        private readonly AuthApiClient authApi;
        private readonly string deviceName;
        private readonly IEventAggregator eventAggregator;
        private UserProfileContext user;


        public AuthService(IAppSettings settings, PortosClient apiClient, IEventAggregator eventAggregator) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }
            this.authApi = apiClient.Auth;
            this.deviceName = settings.DeviceName;
            this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        }


        public UserProfileContext User {
            get => this.user;
            // Events fire only when the reference changes. Assigning the same object twice, or
            // null while already signed out, publishes nothing.
            private set {
                if (!ReferenceEquals(this.user, value)) {
                    this.user = value;
                    this.RaiseAuthenticatedUserChanged();
                    this.RaiseIsAuthenticatedChanged();
                }
            }
        }


        public bool IsAutenthicated => User != null;


        public async Task<UserProfileContext> AuthenticateAsync(string userName, string password, CancellationToken cancellationToken) {
            var credentials = new UserCredentials(userName, password, this.deviceName);

            //get token
            var authResult = await this.authApi.SignIn(credentials, cancellationToken).ConfigureAwait(false);

            this.accessToken = authResult.TokenId;
            // The value is assigned through the property rather than the field, which is what
            // publishes both change events.
            this.User = authResult.User.ToModel();
            return this.User;
        }


        public async Task LogoutAsync(CancellationToken cancellationToken) {
            // The token and user are cleared only after sign-out completes. If SignOut throws, the
            // service still reports the old user as authenticated and keeps the old token.
            await this.authApi.SignOut(this.accessToken, cancellationToken).ConfigureAwait(false);

            this.accessToken = null;
            this.User = null;
        }


        private void RaiseIsAuthenticatedChanged() {
            this.eventAggregator.GetEvent<OnIsUserAuthorizedChangedEvent>().Publish(IsAutenthicated);
        }

        private void RaiseAuthenticatedUserChanged() {
            this.eventAggregator.GetEvent<AuthenticatedUserChangedEvent>().Publish(User);
        }


    }
}
