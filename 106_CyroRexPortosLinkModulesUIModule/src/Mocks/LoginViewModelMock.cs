/*
 * Implements ILoginViewModel with both status flags fixed to false; every other member is a plain
 * settable property that only holds what callers assign.
 */
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using Prism.Commands;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.Modules.UIModule.Mocks
{
    public class LoginViewModelMock : ILoginViewModel
    {        
        public bool Authenticating { get => false; }
        public bool IsAuthenticated { get => false; }
        public UserProfileContext User { get; set; }
        /// <summary>
        /// Neither command is assigned here, so both stay null until a caller sets them.
        /// </summary>
        public AsyncDelegateCommand LoginCommand { get; set; }
        public AsyncDelegateCommand LogoutCommand { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
    }
}
