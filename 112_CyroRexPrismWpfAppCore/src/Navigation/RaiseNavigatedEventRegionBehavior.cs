/*
 * Region behavior that republishes every Navigated event of its region's navigation service
 * through the event aggregator. Subscribers can then react to navigation in any region with this
 * behavior without holding a reference to that region.
 */
using Prism.Events;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.Navigation;

public sealed class RaiseNavigatedEventRegionBehavior : RegionBehavior
{
    private readonly RegionNavigationEvent navigationEvent;

    public RaiseNavigatedEventRegionBehavior(IEventAggregator eventAggregator)
    {
        // The event instance is fetched once at construction and reused for each publish.
        navigationEvent = eventAggregator.GetEvent<RegionNavigationEvent>();
    }

    /// <inheritdoc />
    protected override void OnAttach()
    {
        Region.NavigationService.Navigated += OnRegionNavigated;
    }

    private void OnRegionNavigated(object sender, RegionNavigationEventArgs e)
    {
        navigationEvent.Publish(e);
    }
}
