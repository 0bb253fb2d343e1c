/*
 * Bundles the login and menu view models into one object, so a view can bind Auth and Menu from a
 * single data context; the constructor rejects null for either one.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using System;

namespace CyroRex.Portos.Link.Modules.PresentationLogic.ViewModels
{
    internal class MainViewModel : ViewModelBase, IMainViewModel
    {
        public MainViewModel(ILoginViewModel loginViewModel, IMenuViewModel menuViewModel)
        {
            Auth = loginViewModel ?? throw new ArgumentNullException(nameof(loginViewModel));
            Menu = menuViewModel ?? throw new ArgumentNullException(nameof(menuViewModel));
        }

        public ILoginViewModel Auth { get; }

        public IMenuViewModel Menu { get; }
    }
}
