/*
 * Presents the menu manager's items as a sorted, filtered collection view and navigates the
 * content region when an item is chosen. Selecting stores the item and requests navigation to its
 * target view, raising a notification if navigation fails. Closing steps back one entry in the
 * region's journal and clears the selection. The selection also clears when an event reports the
 * user is no longer authorized, and SelectedMenuItem changes flow through IsMenuItemSelected to
 * the close command's enabled state.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Events;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace CyroRex.Portos.Link.Modules.PresentationLogic.ViewModels
{
    public class MenuViewModel : ViewModelBase, IMenuViewModel
    {
        private IMenuItem selectedMenuItem;        
        private readonly IRegionManager regionManager;
        private readonly IMenuManager menuManager;
        private readonly IInteractionService interactionService;

        public MenuViewModel(IRegionManager regionManager, IMenuManager menuManager, IEventAggregator eventAggregator, IInteractionService interactionService)
        {
            this.regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            this.menuManager = menuManager ?? throw new ArgumentNullException(nameof(menuManager));
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));

            IReadOnlyCollection<IMenuItem> items = this.menuManager.GetAll();
            // The collection is read once, here. Sorting and filtering act on this default view,
            // not on the underlying collection.
            Items = CollectionViewSource.GetDefaultView(items);
            // Items are sorted by SortHint, highest first, then by Title ascending. Example:
            // (1,"B"), (2,"Z"), (1,"A") display as Z, A, B.
            Items.SortDescriptions.Add(new SortDescription(nameof(IMenuItem.SortHint), ListSortDirection.Descending));
            Items.SortDescriptions.Add(new SortDescription(nameof(IMenuItem.Title), ListSortDirection.Ascending));
            // Inactive items are hidden, as are entries that are not IMenuItem.
            Items.Filter = Filter;

            SelectItemCommand = new DelegateCommand<IMenuItem>(OnMenuItemSelected);
            CloseItemCommand = new DelegateCommand(OnCloseItem, CanCloseItem);

            // Passing false for keepSubscriberReferenceAlive makes the aggregator hold only a weak
            // reference to this handler.
            eventAggregator
                .GetEvent<OnIsUserAuthorizedChangedEvent>()
                .Subscribe(OnIsUserAuthorizedChanged, false);
        }

        #region Commands
        public DelegateCommand<IMenuItem> SelectItemCommand { get; }

        public DelegateCommand CloseItemCommand { get; }
        #endregion

        public ICollectionView Items { get; }

        /// <summary>
        /// The selected menu item. The default is 'null'
        /// </summary>
        public IMenuItem SelectedMenuItem
        {
            get { return selectedMenuItem; }
            private set { SetValue(ref selectedMenuItem, value, nameof(SelectedMenuItem)); }
        }

        public bool IsMenuItemSelected
        {
            get { return SelectedMenuItem != null; }
        }

        #region ViewModelBase Overrides
        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            switch (propertyName)
            {
                case nameof(SelectedMenuItem):
                    RaisePropertyChanged(nameof(IsMenuItemSelected));
                    break;

                case nameof(IsMenuItemSelected):
                    CloseItemCommand.RaiseCanExecuteChanged();
                    break;
            }
        }
        #endregion

        private bool Filter(object obj)
        {
            // An object that is not an IMenuItem becomes null through the as cast and is rejected
            // by the overload below.
            return Filter(obj as IMenuItem);
        }

        private bool Filter(IMenuItem menuItem)
        {
            if (menuItem == null)
            {
                return false;
            }

            return menuItem.IsActive;
        }

        private void OnMenuItemSelected(IMenuItem menuItem)
        {
            // A null item throws before anything changes. The selection is set before navigation
            // is requested, so it stays set even if navigation fails.
            SelectedMenuItem = menuItem ?? throw new ArgumentNullException(nameof(menuItem));
            var viewName = menuItem.TargetViewName;

            // The callback gets the navigation outcome. On failure, the notification title uses
            // the item's title and the message is flattened from the error's inner exceptions.
            regionManager.RequestNavigate(RegionNames.ContentRegion, viewName, new Action<NavigationResult>((navigationResult) =>
            {
                if (navigationResult.Result == false)
                {
                    var notification = new NotificationContext()
                    {
                        Title = $"Chyba pri otváraní obrazovky '{menuItem.Title}'",
                        Message = navigationResult.Error.FlattenErrorMessageFromInnerExceptions()
                    };

                    interactionService.RaiseNotificationAsync(notification);
                }
            }));
        }

        private void OnCloseItem()
        {
            // Goes back one journal entry in the content region, then clears the selection.
            // Clearing raises IsMenuItemSelected, which disables this command.
            regionManager.Regions[RegionNames.ContentRegion].NavigationService.Journal.GoBack();
            SelectedMenuItem = null;
        }

        private bool CanCloseItem()
        {
            return IsMenuItemSelected;
        }

        private void OnIsUserAuthorizedChanged(bool isUserAuthorized)
        {
            // Only a change to unauthorized clears the selection. Becoming authorized leaves it
            // unchanged.
            if (isUserAuthorized == false)
            {
                SelectedMenuItem = null;
            }
        }
    }
}
