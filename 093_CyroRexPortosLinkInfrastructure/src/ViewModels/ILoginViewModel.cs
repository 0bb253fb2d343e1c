using CyroRex.mPOS.Core.Models;
using Prism.Commands;

namespace CyroRex.Portos.Link.Infrastructure.ViewModels
{
    /// <summary>
    /// State and commands for signing in (the login view) and out (the toolbar).
    /// </summary>
    public interface ILoginViewModel
    {
        string Name { get; set; }

        string Password { get; set; }

        /// <summary>
        /// True while a login request is running.
        /// </summary>
        bool Authenticating { get; }

        bool IsAuthenticated { get; }

        UserProfileContext User { get; }

        string Message { get; }

        AsyncDelegateCommand LoginCommand { get; }

        AsyncDelegateCommand LogoutCommand { get; }
    }
}
