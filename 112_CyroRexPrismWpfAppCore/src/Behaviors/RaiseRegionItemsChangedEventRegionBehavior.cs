using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Prism.Common;
using Prism.Events;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

/// <summary>
/// Publishes an event whenever views (or their view models) of type <typeparamref name="TItem"/> are
/// added to or removed from the named region.
/// </summary>
public abstract class RaiseRegionItemsChangedEventRegionBehavior<TItem, TEvent, TEventArgs> : RegionBehavior
    where TItem : class
    where TEvent : PubSubEvent<TEventArgs>, new()
{
    private readonly IEventAggregator eventAggregator;
    private readonly string regionName;

    protected RaiseRegionItemsChangedEventRegionBehavior(IEventAggregator eventAggregator, string regionName)
    {
        this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
        this.regionName = regionName ?? throw new ArgumentNullException(nameof(regionName));
    }

    protected abstract TEventArgs CreateEventArgs(IReadOnlyCollection<TItem> added, IReadOnlyCollection<TItem> removed);

    protected override void OnAttach()
    {
        // In any other region the behavior stays inactive and subscribes to nothing.
        if (Region.Name != regionName)
        {
            return;
        }

        Region.Views.CollectionChanged += OnViewsCollectionChanged;

        // Views already in the region are published as added, so subscribers also learn about
        // them.
        var existing = GetItems(Region.Views);
        if (existing.Count > 0)
        {
            Publish(existing, Array.Empty<TItem>());
        }
    }

    private void OnViewsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // For a Reset, NewItems and OldItems are null, so both lists come back empty and nothing
        // is published.
        var added = GetItems(e.NewItems);
        var removed = GetItems(e.OldItems);

        // Changes with no item of type TItem publish nothing.
        if (added.Count > 0 || removed.Count > 0)
        {
            Publish(added, removed);
        }
    }

    private void Publish(IReadOnlyCollection<TItem> added, IReadOnlyCollection<TItem> removed)
    {
        eventAggregator.GetEvent<TEvent>().Publish(CreateEventArgs(added, removed));
    }

    private static IReadOnlyCollection<TItem> GetItems(IEnumerable? views)
    {
        if (views is null)
        {
            return Array.Empty<TItem>();
        }

        var items = new List<TItem>();
        foreach (var view in views.Cast<object>())
        {
            // Views that yield no TItem are left out.
            if (MvvmHelpersEx.TryGetImplementerFromViewOrViewModel<TItem>(view, out var item))
            {
                items.Add(item);
            }
        }

        return items;
    }
}
