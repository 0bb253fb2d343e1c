/*
 * Base class for dashboard menu entries that open a view in a Prism region. Command runs
 * OnExecute, which lets a subclass fill NavigationParameters through BindToNavigationParameters.
 * It then asks the region manager to navigate TargetRegionName to Uri. A navigation error is
 * logged and shown to the user as a notification. Subclasses supply Uri, Title and Description,
 * and may override the region, SortHint, CanExecute and the parameter hook.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Core.Mvvm;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Shared.DashboardMenu
{
    public abstract class NavigationDashboardMenuItem : BindableBaseEx, IDashboardMenuItem
    {
        protected readonly Prism.Commands.DelegateCommand command;

        private readonly IRegionManager regionManager;
        private readonly IInteractionService interactionService;
        private readonly ILogger logger;

        private bool isActive = true;

        /// <summary>
        /// Defaults to the main content region; override it to open the module elsewhere.
        /// </summary>
        protected virtual string TargetRegionName { get; } = "ContentRegion";

        public NavigationDashboardMenuItem(
            IRegionManager regionManager,
            IInteractionService interactionService,
            ILoggerFactory loggerFactory)
        {
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }
            this.regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.logger = loggerFactory.CreateLogger<NavigationDashboardMenuItem>();
            // DelegateCommand evaluates CanExecute on demand, so a subclass whose condition
            // changes must call RaiseCanExecuteChanged on the protected command.
            this.command = new Prism.Commands.DelegateCommand(OnExecute, CanExecute);
        }

        public ICommand Command => command;

        public abstract Uri Uri { get; }

        public abstract string Title { get; }

        public abstract string Description { get; }

        public virtual int SortHint => 0;

        public bool IsActive
        {
            get { return isActive; }
            // Only subclasses can change the flag, and SetProperty raises PropertyChanged so bound
            // menu views update.
            protected set { SetProperty(ref isActive, value); }
        }

        /// <summary>
        /// async void is required because it is the command's execute delegate. Failures reported
        /// through navResult.Error are handled here.
        /// </summary>
        private async void OnExecute()
        {
            var parameters = new NavigationParameters();
            BindToNavigationParameters(parameters);
            var navResult = await regionManager.RequestNavigateAsync(TargetRegionName, Uri, parameters);
            if (navResult.Error is not null)
            {
                logger.LogError("Modul sa nepodarilo otvoriť.", navResult.Error);
                var notificationOptions = new NotificationOptions("Modul sa nepodarilo otvoriť.", navResult.Error);
                // The notification task is discarded, so the command returns without waiting for
                // the user to close the message.
                _ = interactionService.RaiseNotificationAsync(notificationOptions);
            }
        }

        protected virtual void BindToNavigationParameters(NavigationParameters navigationParameters)
        {
        }

        protected virtual bool CanExecute()
        {
            return true;
        }
    }
}
