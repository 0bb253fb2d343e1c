using Prism.Commands;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Shared.AppMenuItems
{
    /// <summary>
    /// A menu entry that navigates the shell's content region to its <see cref="AppMenuItem.Uri"/>.
    /// </summary>
    public abstract class NavigationAppMenuItem : AppMenuItem
    {
        private readonly IRegionManager regionManager;

        protected NavigationAppMenuItem(IRegionManager regionManager)
        {
            this.regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            Command = new DelegateCommand(OnNavigate);
        }

        public override ICommand Command { get; }

        private void OnNavigate()
        {
            // An item without a Uri does nothing when invoked.
            if (Uri is not null)
            {
                // The Uri's OriginalString is the navigation target, so a relative Uri that holds
                // a registered view name works.
                regionManager.RequestNavigate("ContentRegion", Uri.OriginalString);
            }
        }
    }
}
