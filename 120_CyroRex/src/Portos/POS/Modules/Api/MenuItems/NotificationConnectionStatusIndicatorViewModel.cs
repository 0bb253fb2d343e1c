/*
 * Tracks whether a user is signed in and what connection state the resource notification client
 * reports, and combines the two into one warning flag for the status indicator view. The auth
 * manager's user-changed callback sets IsUserLoggedIn, and the client's ConnectionStateChanged
 * event sets ConnectionStatus. The OnPropertyChanged override follows each of those changes with a
 * change notification for ShowConnectivityWarning. ShowMoreCommand shows a fixed notification
 * through the interaction service. Dispose releases the user-changed token and unsubscribes from
 * the client event, so the instance stops getting callbacks only once it is disposed.
 */
namespace CyroRex.Portos.POS.Modules.Api.MenuItems
{
    using System;
    using System.ComponentModel;

    using CyroRex.Portos.Core.Models.Security;
    using CyroRex.Portos.Notifications.Client;

    using CyroRex.PrismWpfApp.Core.Mvvm;
    using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
    using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
    using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

    using Prism.Commands;

    internal sealed class NotificationConnectionStatusIndicatorViewModel : ViewModelBase, IDisposable
    {
        private bool isUserLoggedIn;

        /// <summary>
        /// Stays null until the client raises its first state change, and a null state keeps the
        /// warning off.
        /// </summary>
        private ConnectionState? connectionState;

        private readonly IDisposable userChangedToken;

        private readonly IAuthManager authManager;

        private readonly IInteractionService interactionService;

        private readonly IResourceNotificationClient resourceNotificationClient;

        private bool disposedValue;

        public NotificationConnectionStatusIndicatorViewModel(
            IInteractionService interactionService,
            IAuthManager authManager,
            IResourceNotificationClient resourceNotificationClient)
        {
            if (resourceNotificationClient is null)
            {
                throw new ArgumentNullException(nameof(resourceNotificationClient));
            }

            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));

            // The returned token must be disposed in Dispose to end the callbacks; IsUserLoggedIn
            // stays false until OnUserChanged runs.
            this.userChangedToken = this.authManager.GetUserChangedToken(this.OnUserChanged);

            this.resourceNotificationClient = resourceNotificationClient;
            this.resourceNotificationClient.ConnectionStateChanged += this.OnConnectionStateChanged;

            this.ShowMoreCommand = new DelegateCommand(this.OnShowMore);
        }

        private void OnShowMore()
        {
            var notification = new NotificationOptions(
                title: "Spojenie so serverom je prerušené.",
                message: "Overte stav spojenia so serverom a reštartujte aplikáciu. Funkcie aplikácie môžu byť v tomto stave obmezené.",
                buttonCaption: null);

            // The call is not awaited, so the command returns without waiting for the notification
            // to finish.
            this.interactionService.RaiseNotificationAsync(notification);
        }

        public System.Windows.Input.ICommand ShowMoreCommand { get; }

        public ConnectionState? ConnectionStatus
        {
            get => this.connectionState;
            private set => this.SetProperty(ref this.connectionState, value);
        }

        public bool IsUserLoggedIn
        {
            get => this.isUserLoggedIn;
            private set => this.SetProperty(ref this.isUserLoggedIn, value);
        }

        /// <summary>
        /// Has no backing field and is computed on each read. For example, logged in while
        /// Reconnecting gives true, but logged in while Connected, or with a null state, gives
        /// false.
        /// </summary>
        public bool ShowConnectivityWarning
        {
            get
            {
                return this.IsUserLoggedIn &&
                    (this.ConnectionStatus == ConnectionState.Disconnected ||
                    this.ConnectionStatus == ConnectionState.Reconnecting);
            }
        }

        /// <summary>
        /// The base call runs first, so the source property's notification goes out before the one
        /// for the derived ShowConnectivityWarning, which has no setter of its own to raise it.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            switch (args.PropertyName)
            {
                case nameof(this.ConnectionStatus):
                case nameof(this.IsUserLoggedIn):
                    this.RaisePropertyChanged(nameof(this.ShowConnectivityWarning));
                    break;
            }
        }

        /// <summary>
        /// The ConnectionStatus setter starts the chain that refreshes ShowConnectivityWarning.
        /// </summary>
        private void OnConnectionStateChanged(object? sender, ConnectionState e)
        {
            this.ConnectionStatus = e;
        }

        private void OnUserChanged(IPortosPrincipal principal)
        {
            // An unauthenticated identity sets the flag to false, which hides the warning whatever
            // the connection state is.
            this.IsUserLoggedIn = principal.Identity.IsAuthenticated;
        }

        /// <summary>
        /// The disposedValue flag turns repeated calls into no-ops. The class has no finalizer, so
        /// only the public Dispose calls this method, always with disposing set to true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.userChangedToken.Dispose();
                    this.resourceNotificationClient.ConnectionStateChanged -= this.OnConnectionStateChanged;
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
