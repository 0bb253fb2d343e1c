using System.Windows.Input;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfExtensions.Helpers;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;

/// <summary>
/// Signs the user in with a name and PIN against the Portos API, and out again; the login view and
/// the user-info menu item share it.
/// </summary>
internal sealed class LoginViewModel : ViewModelBase, ILoginViewModel, ISupportTitle, IDisposable
{
    private readonly IAuthManager authManager;
    private readonly IInteractionService interactionService;
    private readonly IRegionManager regionManager;
    private readonly ILogger logger;
    private readonly IDisposable userChangedToken;
    private string userName = "";
    private bool isUserLoggedIn;
    private bool isAuthenticationInProgress;

    public LoginViewModel(
        IAuthManager authManager,
        IInteractionService interactionService,
        IRegionManager regionManager,
        IReadOnlyAppSettings appSettings,
        ILoggerFactory loggerFactory) : base(validator: null)
    {
        this.authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
        this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
        this.regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
        logger = loggerFactory.CreateLogger<LoginViewModel>();

        // Login settings are read once here. Since this view model is a singleton, a changed
        // setting shows only after a restart.
        CredentialsForm = new CredentialsForm(appSettings.GetModuleSettings());

        // Both commands re-check CanExecute when either property changes. This disables them
        // during sign-in and swaps them with the signed-in state.
        LoginCommand = new DelegateCommand(OnLogin, CanLogin)
            .ObservesProperty(() => IsAuthenticationInProgress)
            .ObservesProperty(() => IsUserLoggedIn);
        LogoutCommand = new DelegateCommand(OnLogout, CanLogout)
            .ObservesProperty(() => IsAuthenticationInProgress)
            .ObservesProperty(() => IsUserLoggedIn);

        // State is taken from the current user before subscribing, so the view is right even if no
        // change follows.
        OnUserChanged(authManager.User);
        userChangedToken = authManager.GetUserChangedToken(OnUserChanged);
    }

    public string Title => LoginModule.Options.Title;

    public string UserName
    {
        get => userName;
        private set => SetProperty(ref userName, value);
    }

    public bool IsUserLoggedIn
    {
        get => isUserLoggedIn;
        private set => SetProperty(ref isUserLoggedIn, value);
    }

    public bool IsAuthenticationInProgress
    {
        get => isAuthenticationInProgress;
        private set => SetProperty(ref isAuthenticationInProgress, value);
    }

    public ICredentialsForm CredentialsForm { get; }

    public DelegateCommand LoginCommand { get; }

    public DelegateCommand LogoutCommand { get; }

    ICommand ILoginViewModel.LoginCommand => LoginCommand;

    ICommand ILoginViewModel.LogoutCommand => LogoutCommand;

    private void OnUserChanged(IPortosPrincipal? user)
    {
        DispatcherHelper.InvokeOnUI(() =>
        {
            var isAuthenticated = user?.Identity?.IsAuthenticated == true;
            IsUserLoggedIn = isAuthenticated;
            // Shows the full name, then falls back to the user name, then to empty. Signing out
            // clears it.
            UserName = isAuthenticated ? user!.Identity.FullName ?? user.Identity.UserName ?? "" : "";
        });
    }

    private bool CanLogin() => !IsAuthenticationInProgress && !IsUserLoggedIn;

    private bool CanLogout() => !IsAuthenticationInProgress && IsUserLoggedIn;

    /// <summary>
    /// This is an async void command handler, so the catch below keeps sign-in failures from
    /// escaping it.
    /// </summary>
    private async void OnLogin()
    {
        if (!CredentialsForm.TryGetCredentials(out var credentials))
        {
            return;
        }

        // Set only after the form validates, so an invalid form never toggles the commands.
        IsAuthenticationInProgress = true;
        try
        {
            // The credentials are disposed as soon as sign-in returns or throws.
            using (credentials)
            {
                // ConfigureAwait(true) resumes on the UI thread, where the form and the bound
                // properties are changed.
                await authManager.SignInAsync(credentials, CancellationToken.None).ConfigureAwait(true);
            }

            // The form is cleared only after a successful sign-in. On failure the typed name and
            // PIN stay for a retry.
            CredentialsForm.Clear();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Prihlásenie zlyhalo.");
            await interactionService.RaiseNotificationAsync(new NotificationOptions("Prihlásenie zlyhalo.", ex)).ConfigureAwait(true);
        }
        finally
        {
            // Reset in finally so the commands re-enable after a failure too.
            IsAuthenticationInProgress = false;
        }
    }

    private async void OnLogout()
    {
        IsAuthenticationInProgress = true;
        try
        {
            await authManager.SignOutAsync(CancellationToken.None).ConfigureAwait(true);
            // Navigates back to the login view only after a successful sign-out.
            regionManager.RequestNavigate("ContentRegion", "LoginView");
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Odhlásenie zlyhalo.");
            await interactionService.RaiseNotificationAsync(new NotificationOptions("Odhlásenie zlyhalo.", ex)).ConfigureAwait(true);
        }
        finally
        {
            IsAuthenticationInProgress = false;
        }
    }

    public void Dispose()
    {
        // Ends the user-changed subscription taken in the constructor.
        userChangedToken.Dispose();
    }
}
