using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using CyroRex.PrismWpfApp.Core.Navigation;
using Prism.Ioc;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.RegionBehaviors;

/// <summary>
/// Adds the views that an active view declares with <see cref="DependentViewAttribute"/> to their
/// regions, sharing the view's data context, and removes them when the view is deactivated.
/// </summary>
public sealed class DependentViewRegionBehavior : RegionBehavior
{
    public const string BehaviorKey = nameof(DependentViewRegionBehavior);

    private readonly IContainerProvider containerProvider;
    /// <summary>
    /// Keyed by the active view; each entry lists the dependent views added for it and their
    /// regions, so removal touches only those.
    /// </summary>
    private readonly Dictionary<object, List<(IRegion Region, object View)>> dependentViews = new();

    public DependentViewRegionBehavior(IContainerProvider containerProvider)
    {
        this.containerProvider = containerProvider ?? throw new ArgumentNullException(nameof(containerProvider));
    }

    protected override void OnAttach()
    {
        // Only activation changes are watched, so a view added to the region but never activated
        // gets no dependent views.
        Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
    }

    private void OnActiveViewsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Replace, Move and Reset changes are ignored; only Add and Remove actions add or remove
        // dependent views.
        if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems is not null)
        {
            foreach (var view in e.NewItems)
            {
                AddDependentViews(view);
            }
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems is not null)
        {
            foreach (var view in e.OldItems)
            {
                RemoveDependentViews(view);
            }
        }
    }

    private void AddDependentViews(object view)
    {
        var attributes = view.GetType().GetCustomAttributes<DependentViewAttribute>(inherit: true).ToList();
        // A view activated again while its dependents are still recorded is skipped, so they are
        // not added twice.
        if (attributes.Count == 0 || dependentViews.ContainsKey(view))
        {
            return;
        }

        var regionManager = Region.RegionManager;
        var added = new List<(IRegion, object)>();
        foreach (var attribute in attributes)
        {
            // Attributes naming a region that does not exist at activation are skipped for this
            // activation.
            if (regionManager is null || !regionManager.Regions.ContainsRegionWithName(attribute.RegionName))
            {
                continue;
            }

            var dependentView = containerProvider.Resolve(attribute.ViewType);
            if (dependentView is FrameworkElement dependentElement && view is FrameworkElement element)
            {
                // The data context is copied once; a later change of the view's context does not
                // reach the dependent view.
                dependentElement.DataContext = element.DataContext;
            }

            var targetRegion = regionManager.Regions[attribute.RegionName];
            targetRegion.Add(dependentView);
            added.Add((targetRegion, dependentView));
        }

        // Recorded even when empty, so the view is not processed again until it is deactivated.
        dependentViews[view] = added;
    }

    private void RemoveDependentViews(object view)
    {
        if (!dependentViews.Remove(view, out var added))
        {
            return;
        }

        foreach (var (region, dependentView) in added)
        {
            // The dependent view may have left its region meanwhile; this check avoids removing a
            // view the region no longer holds.
            if (region.Views.Contains(dependentView))
            {
                region.Remove(dependentView);
            }
        }
    }
}
