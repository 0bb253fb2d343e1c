/*
 * Keeps the application menu items in an observable collection and shows them through its default
 * collection view, which hides invisible items and sorts by SortHint, then Title. Items added or
 * removed through the registry methods get their badge and visibility events attached or detached,
 * and the sum of their badge numbers is kept in TotalBadgeNumber. Region navigation events select
 * the item whose Uri matches the navigated one. Commands open and close the menu drawer, and one
 * runs an item's command before closing it. Collection changes are marshalled to the UI thread and
 * guarded by a shared lock.
 */
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using Prism.Commands;
using Prism.Ioc;
using System;
using System.Windows.Input;
using Prism.Regions;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using System.Windows.Data;
using CyroRex.PrismWpfExtensions.Helpers;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Events;
using CyroRex.PrismWpfApp.Abstractions.Services.Drawers;

namespace CyroRex.PrismWpfApp.Shell.ViewModels;

internal sealed class AppMenuViewModel : ViewModelBase, IAppMenuViewModel, IAppMenuRegistry, IDisposable
{
    /// <summary>
    /// Guards every read and write of items, since navigation events and registry calls may arrive
    /// from other threads.
    /// </summary>
    private readonly object itemsLock = new();

    private IAppMenuItem selectedItem;
    private uint? totalBadgeNumber;

    private readonly IAppDrawerService drawerService;
    private readonly IContainerProvider containerProvider;
    private readonly IDisposable eventSubscriptionToken;

    private readonly ObservableCollection<IAppMenuItem> items;

    public AppMenuViewModel(
        IAppDrawerService drawerService,
        IEventAggregator eventAggregator,
        IContainerProvider containerProvider) : base(validator: null)
    {
        if (eventAggregator is null)
        {
            throw new ArgumentNullException(nameof(eventAggregator));
        }

        this.drawerService = drawerService ?? throw new ArgumentNullException(nameof(drawerService));
        this.containerProvider = containerProvider ?? throw new ArgumentNullException(nameof(containerProvider));

        OpenAppMenuCommand = new DelegateCommand(OnOpenAppMenu);
        CloseAppMenuCommand = new DelegateCommand(OnCloseAppMenu);
        InvokeItemAndCloseAppMenuCommand = new DelegateCommand<IAppMenuItem>(OnInvokeItemAndCloseAppMenu);

        items = new ObservableCollection<IAppMenuItem>();
        items.CollectionChanged += OnItemsCollectionChanged;

        // The default view of the collection, so any other binding to the same collection sees the
        // same sorting and filter.
        CollectionView = CollectionViewSource.GetDefaultView(items);
        // Items with equal SortHint are ordered alphabetically by Title.
        CollectionView.SortDescriptions.Add(item: new SortDescription(nameof(IAppMenuItem.SortHint), ListSortDirection.Ascending));
        CollectionView.SortDescriptions.Add(item: new SortDescription(nameof(IAppMenuItem.Title), ListSortDirection.Ascending));

        CollectionView.Filter = new Predicate<object>(IsMenuItemPassing);

        // A strong subscriber reference keeps this handler alive until the token is disposed in
        // Dispose.
        eventSubscriptionToken = eventAggregator
            .GetEvent<RegionNavigationEvent>()
            .Subscribe(OnRegionNavigated, keepSubscriberReferenceAlive: true);
    }

    private bool IsMenuItemPassing(object o)
    {
        return o is IAppMenuItem menuItem
            && IsMenuItemPassing(menuItem);
    }

    private static bool IsMenuItemPassing(IAppMenuItem menuItem)
    {
        return menuItem.IsVisible;
    }

    public ICommand OpenAppMenuCommand { get; }
    public ICommand CloseAppMenuCommand { get; }
    public ICommand InvokeItemAndCloseAppMenuCommand { get; }
    public ICollectionView CollectionView { get; }

    public IAppMenuItem SelectedItem
    {
        get => selectedItem;
        set => SetProperty(
            ref selectedItem,
            value,
            changedEventHandler: ItemSelected);
    }

    public uint? TotalBadgeNumber
    {
        get => totalBadgeNumber;
        private set => SetProperty(
            ref totalBadgeNumber,
            value,
            changedEventHandler: TotalBadgeNumberChanged);
    }

    public event EventHandler<uint?> TotalBadgeNumberChanged;
    public event EventHandler<IAppMenuItem> ItemSelected;

    private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        RecalculateTotalBadgeNumber();
    }

    private void OnItemBadgeNumberChanged(object sender, EventArgs e)
    {
        RecalculateTotalBadgeNumber();
    }

    private void OnItemIsVisibleChanged(object sender, bool isVisible)
    {
        // The filter is only re-evaluated on Refresh, so a visibility change must trigger it
        // explicitly, on the UI thread.
        DispatcherHelper.InvokeOnUI(
            () => CollectionView.Refresh());
    }

    /// <summary>
    /// Null badges count as zero; for badges 2, null and 3 the total is 5, while a total of 0
    /// becomes null so no badge is shown.
    /// </summary>
    private void RecalculateTotalBadgeNumber()
    {
        lock (itemsLock)
        {
            uint? number = (uint?)items.Sum(i => i.BadgeNumber ?? 0);

            TotalBadgeNumber = number > 0 ? number : null;
        }
    }

    private void OnRegionNavigated(RegionNavigationEventArgs e)
    {
        lock (itemsLock)
        {
            // Exact Uri match; when no item matches, the selection is cleared to null.
            SelectedItem = items.FirstOrDefault(i => i.Uri == e.Uri);
        }
    }

    public IAppMenuRegistry AddItem(IAppMenuItem item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        // Handlers are attached before the item is added so badge changes are tracked from the
        // moment it appears.
        item.BadgeNumberChanged += OnItemBadgeNumberChanged;
        item.IsVisibleChanged += OnItemIsVisibleChanged;

        DispatcherHelper.InvokeOnUI(() =>
        {
            lock (itemsLock)
            {
                items.Add(item);

                CollectionView.Refresh();
            }
        });

        return this;
    }

    public IAppMenuRegistry AddItem<T>() where T : IAppMenuItem
        => AddItem(containerProvider.Resolve<T>());

    public bool RemoveItem(IAppMenuItem item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        item.BadgeNumberChanged -= OnItemBadgeNumberChanged;
        item.IsVisibleChanged -= OnItemIsVisibleChanged;

        bool removed = false;

        DispatcherHelper.InvokeOnUI(() =>
        {
            lock (itemsLock)
            {
                removed = items.Remove(item);

                CollectionView.Refresh();
            }
        });

        // A removed item is treated as owned by the registry and disposed if it is IDisposable; an
        // item not found is left alone.
        if (removed)
        {
            (item as IDisposable)?.Dispose();
        }

        return removed;
    }

    public bool RemoveItem<T>() where T : IAppMenuItem
    {
        IAppMenuItem item;

        lock (itemsLock)
        {
            // Matches the exact runtime type only, not subclasses, and removes just the first such
            // item.
            item = items.FirstOrDefault(i => i.GetType() == typeof(T));
        }

        return item != null && RemoveItem(item);
    }

    private void OnOpenAppMenu()
    {
        drawerService
            .OpenDrawer(Drawer.AppMenu, isModal: false);
    }

    private void OnCloseAppMenu()
    {
        drawerService
            .CloseDrawer(Drawer.AppMenu);
    }

    private void OnInvokeItemAndCloseAppMenu(IAppMenuItem? item)
    {
        // An item with no command, or whose command cannot run, leaves the drawer open.
        if (item is not null
            && item.Command?.CanExecute(null) == true)
        {
            item.Command.Execute(null);

            OnCloseAppMenu();
        }
    }

    #region IDisposable

    private bool disposedValue;

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Only the navigation subscription is released; menu items remain in the
                // collection and are not disposed.
                eventSubscriptionToken?.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
