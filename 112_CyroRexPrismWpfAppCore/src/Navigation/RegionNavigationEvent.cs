/*
 * Event-aggregator event carrying the arguments of a completed region navigation.
 */
using Prism.Events;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.Navigation;

public sealed class RegionNavigationEvent : PubSubEvent<RegionNavigationEventArgs>
{
}
