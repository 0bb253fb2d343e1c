/*
 * Holds the login form state and runs sign-in and sign-out through the auth service. On success it
 * navigates the content region to the menu view, and on logout it navigates back to the login
 * view. The property-change override chains User into IsAuthenticated and refreshes both commands
 * when Name, Authenticating or IsAuthenticated change, so button enablement tracks state. Errors
 * from either command are logged and shown through Message rather than rethrown.
 */
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.PresentationLogic.ViewModels
{
    public class LoginViewModel : ViewModelBase, ILoginViewModel
    {
        private string name;
        private string password;
        private bool authenticating;
        private CyroRex.mPOS.Core.Models.UserProfileContext user;
        private string message;

        private readonly IAuthService authService;
        private readonly IRegionManager regionManager;
        private readonly ILogger logger;

        public LoginViewModel(ILoggerFactory loggerFactory, IRegionManager regionManager, IAuthService authService)
        {
            logger = loggerFactory.CreateLogger<LoginViewModel>();

            this.regionManager = regionManager;
            this.authService = authService;

            name = string.Empty;
            password = string.Empty;

            // Both commands pair an async handler with a predicate. The predicates read Name,
            // Authenticating and IsAuthenticated, which is why OnPropertyChanged raises
            // CanExecuteChanged for exactly those names.
            LoginCommand = AsyncDelegateCommand.FromAsyncHandler(OnLogin, CanLogin);
            LogoutCommand = AsyncDelegateCommand.FromAsyncHandler(OnLogout, CanLogout);
        }

        #region ViewModelBase Overrides
        /// <summary>
        /// Executes when any property changes on the view model
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            switch (propertyName)
            {
                case nameof(Name):
                case nameof(Authenticating):
                    LoginCommand.RaiseCanExecuteChanged();
                    LogoutCommand.RaiseCanExecuteChanged();
                    break;

                // User changes do not touch the commands directly. Raising IsAuthenticated here
                // re-enters this method under that name, and that case then refreshes both
                // commands.
                case nameof(User):
                    RaisePropertyChanged(nameof(IsAuthenticated));
                    break;

                case nameof(IsAuthenticated):
                    LoginCommand.RaiseCanExecuteChanged();
                    LogoutCommand.RaiseCanExecuteChanged();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Commands
        /// https://stackoverflow.com/questions/22285866/datacontext-is-null-for-buttons-in-my-wpf-app?lq=1
        /// </summary>
        public AsyncDelegateCommand LoginCommand { get; private set; }
        public AsyncDelegateCommand LogoutCommand { get; private set; }

        public string Message
        {
            get { return message; }
            set { SetValue(ref message, value, nameof(Message)); }
        }

        /// <summary>
        /// Gets or sets the user's name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, nameof(Name)); }
        }

        /// <summary>
        /// Gets or sets the user's password
        /// </summary>
        public string Password
        {
            get { return password; }
            set { SetValue(ref password, value, nameof(Password)); }
        }

        /// <summary>
        /// Gets or sets a value indicating if authentication is in progress.
        /// </summary>
        public bool Authenticating
        {
            get
            {
                return authenticating;
            }

            set
            {
                SetValue(ref authenticating, value, nameof(Authenticating));
            }
        }

        /// <summary>
        /// Gets or sets the user object
        /// </summary>
        public CyroRex.mPOS.Core.Models.UserProfileContext User
        {
            get { return user; }
            private set { SetValue(ref user, value, nameof(User)); }
        }

        /// <summary>
        /// Gets a value indicating if the user is authenticated
        /// </summary>
        public bool IsAuthenticated
        {
            get { return User != null; }
        }

        /// <summary>
        /// Log the user in
        /// https://stackoverflow.com/questions/8534948/async-and-await-on-the-same-task-is-not-mandatory
        /// </summary>
        private async Task OnLogin()
        {
            Authenticating = true; /// Set Authenticating to <c>true</c> to keep from trying to authenticate more than once at a time.
            Message = string.Empty; /// Clear any previous messages
            // The credentials are copied before the await, so the background call uses the values
            // present when login started even if the bound fields change meanwhile.
            var userName = Name;
            var password = Password;

            try
            {
                // Task.Run moves the call off the calling thread. ConfigureAwait(true) resumes on
                // the captured context, so the setters and navigation below run there.
                var response = await Task.Run(() => authService.AuthenticateAsync(userName, password, CancellationToken.None)).ConfigureAwait(true); /// Authenticate the user
                User = response;
                Name = string.Empty; /// Clear the name field and update IsAuthenticated. This is a one way operation.
                Password = string.Empty; /// Clear the password field.
                regionManager.RequestNavigate(Infrastructure.RegionNames.ContentRegion, "MenuView");                
            }            
            catch (ApiRequestException ex) when (ex.InnerException != null && ex.InnerException is HttpRequestException)
            {
                LogErrorAndSetMessage(ex, "Nepodarilo sa spojiť so serverom.");
                /// https://stackoverflow.com/questions/29432610/modal-dialog-not-waiting-async-task-completion
            }
            catch (Exception ex)
            {
                LogErrorAndSetMessage(ex);
            }
            finally
            {
                // This runs on both success and failure, so the login command is enabled again
                // after an error. After a success CanLogin still returns false, because
                // IsAuthenticated is now true and Name has been cleared.
                Authenticating = false;
            }
        }

        private bool CanLogin()
        {
            // Example: with Name "abc", User null and no login running, this returns true. An
            // empty Name, a non-null User or a running login each make it false. Password is not
            // checked.
            return !string.IsNullOrEmpty(Name) && !IsAuthenticated && !Authenticating;
        }

        /// <summary>
        /// Logout
        /// </summary>
        private async Task OnLogout()
        {
            try
            {
                await authService.LogoutAsync(CancellationToken.None).ConfigureAwait(true);
                // User is cleared only after LogoutAsync completes. If that call throws, the user
                // stays authenticated and Message shows the error. Authenticating is not set
                // during logout.
                User = null; /// Clear the user object.
                regionManager.RequestNavigate(Infrastructure.RegionNames.ContentRegion, "LoginView");
            }
            catch (Exception ex)
            {
                LogErrorAndSetMessage(ex);
            }
        }

        private bool CanLogout()
        {
            return IsAuthenticated && !Authenticating;
        }

        private void LogErrorAndSetMessage(Exception ex, string message = null)
        {
            // A caller-supplied text takes precedence. Without one, the exception's own message is
            // both displayed and logged.
            message = message ?? ex.Message;
            Message = message;
            logger.LogError(ex, message);
        }
    }
}
