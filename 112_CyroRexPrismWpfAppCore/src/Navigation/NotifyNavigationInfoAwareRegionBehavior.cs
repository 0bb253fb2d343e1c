/*
 * Prism region behavior that tells an IAppNavigationInfoAware which navigation, selection and
 * title providers are currently shown. It listens to the active views of single-active regions
 * only. When a view becomes active or inactive, it checks the view and its view-model for
 * ISupportNavigationInfo, ISupportSelection and ISupportTitle. It makes a separate added or
 * removed call for each interface found, so a view implementing all three produces three calls.
 * Collection changes other than single-item adds and removes, such as resets or replacements, are
 * ignored.
 */
using System.Collections.Specialized;
using Prism.Common;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.Navigation;

public sealed class NotifyNavigationInfoAwareRegionBehavior : RegionBehavior
{
    private readonly IAppNavigationInfoAware navigationInfoAware;

    public NotifyNavigationInfoAwareRegionBehavior(IAppNavigationInfoAware navigationInfoAware)
    {
        // A null receiver fails at construction instead of on the first view change.
        this.navigationInfoAware = navigationInfoAware ?? throw new ArgumentNullException(nameof(navigationInfoAware));
    }

    /// <inheritdoc />
    protected override void OnAttach()
    {
        // Other region types never subscribe, so this behavior does nothing for them.
        if (Region is SingleActiveRegion)
        {
            Region.ActiveViews.CollectionChanged += OnRegionActiveViewsChanged;
        }
    }

    private void OnRegionActiveViewsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Batches of several views or missing item lists are skipped, not processed item
                // by item.
                if (e.NewItems is null || e.NewItems.Count != 1)
                    return;

                HandleAddedItem(e.NewItems[0]);
                break;
            case NotifyCollectionChangedAction.Remove:
                if (e.OldItems is null || e.OldItems.Count != 1)
                    return;

                HandleRemovedItem(e.OldItems[0]);
                break;
        }
    }

    private void HandleAddedItem(object item)
    {
        // The extension looks at the item and, if it is a view, at its view-model, so either one
        // may implement the interface.
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportNavigationInfo? navigationInfoProvider))
        {
            navigationInfoAware.NavigationProviderAdded(Region, navigationInfoProvider);
        }
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportSelection? selectionProvider))
        {
            navigationInfoAware.SelectionProviderAdded(Region, selectionProvider);
        }
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportTitle? titleProvider))
        {
            navigationInfoAware.TitleProviderAdded(Region, titleProvider);
        }
    }

    private void HandleRemovedItem(object item)
    {
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportNavigationInfo? navigationInfoProvider))
        {
            navigationInfoAware.NavigationProviderRemoved(Region, navigationInfoProvider);
        }
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportSelection? selectionProvider))
        {
            navigationInfoAware.SelectionProviderRemoved(Region, selectionProvider);
        }
        if (item.TryGetImplementerFromViewOrViewModel(out ISupportTitle? titleProvider))
        {
            navigationInfoAware.TitleProviderRemoved(Region, titleProvider);
        }
    }
}
