using System;
using System.Windows.Controls;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.RegionBehaviors;

/// <summary>
/// Puts a region's views into one toolbar of the tray.
/// </summary>
public sealed class ToolBarTrayRegionAdapter : RegionAdapterBase<ToolBarTray>
{
    public ToolBarTrayRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
        : base(regionBehaviorFactory)
    {
    }

    protected override void Adapt(IRegion region, ToolBarTray regionTarget)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (regionTarget is null) throw new ArgumentNullException(nameof(regionTarget));

        // Each adapted region gets a new toolbar in the tray, bound to the region's views so added
        // and removed views follow.
        var toolBar = new ToolBar { ItemsSource = region.Views };
        regionTarget.ToolBars.Add(toolBar);
    }

    /// <summary>
    /// In an AllActiveRegion every added view is active, so all show at once.
    /// </summary>
    protected override IRegion CreateRegion() => new AllActiveRegion();
}

/// <summary>
/// Shows a region's views as the items of a toolbar.
/// </summary>
public sealed class ToolBarRegionAdapter : RegionAdapterBase<ToolBar>
{
    public ToolBarRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
        : base(regionBehaviorFactory)
    {
    }

    protected override void Adapt(IRegion region, ToolBar regionTarget)
    {
        if (region is null) throw new ArgumentNullException(nameof(region));
        if (regionTarget is null) throw new ArgumentNullException(nameof(regionTarget));

        // The toolbar must declare no items of its own, since WPF refuses ItemsSource on a
        // non-empty Items collection.
        regionTarget.ItemsSource = region.Views;
    }

    protected override IRegion CreateRegion() => new AllActiveRegion();
}
