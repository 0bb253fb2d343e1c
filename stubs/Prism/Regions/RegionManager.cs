// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Prism.Regions
{
    /// <summary>Knows the regions of a window and navigates them.</summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback);

        void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    /// <summary>
    /// The region manager, and the attached properties that make regions: an element with a RegionName gets its region
    /// (through the adapter mapped to its type) in the region manager found on it or on its nearest parent, once that
    /// manager can be found (at once, on Loaded, or on UpdateRegions, which every read of Regions runs first, as in Prism).
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly DependencyProperty CreatedRegionProperty =
            DependencyProperty.RegisterAttached("CreatedRegion", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly List<WeakReference> pendingTargets = new List<WeakReference>();

        private readonly IRegionCollection regions;

        private IRegionViewRegistry regionViewRegistry;

        public RegionManager()
        {
            regions = new RegionCollection(this);
        }

        /// <summary>Makes the waiting regions first, so the regions inside a view that has just joined a region exist before it is navigated to.</summary>
        public IRegionCollection Regions
        {
            get
            {
                UpdateRegions();
                return regions;
            }
        }

        private IRegionViewRegistry RegionViewRegistry => regionViewRegistry ??= (IRegionViewRegistry)ContainerAccess.Resolve(typeof(IRegionViewRegistry));

        /// <summary>
        /// A null target throws NullReferenceException here, while Prism's getters and setters of
        /// these attached properties throw ArgumentNullException.
        /// </summary>
        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        /// <summary>Makes the regions whose element was waiting for a region manager.</summary>
        public static void UpdateRegions()
        {
            WeakReference[] targets;
            lock (pendingTargets)
                targets = pendingTargets.ToArray();
            foreach (var reference in targets)
            {
                if (reference.Target is DependencyObject target)
                    TryCreateRegion(target);
                else
                    lock (pendingTargets)
                        pendingTargets.Remove(reference);
            }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            RegionViewRegistry.RegisterViewWithRegion(regionName, viewType);
            return this;
        }

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, _ => { }, null);

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback) => RequestNavigate(regionName, source, navigationCallback, null);

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            RequestNavigate(regionName, new Uri(source, UriKind.RelativeOrAbsolute), navigationCallback, navigationParameters);
        }

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException(nameof(navigationCallback));
            if (!Regions.ContainsRegionWithName(regionName))
            {
                navigationCallback(new NavigationResult(new NavigationContext(null, source, navigationParameters), false));
                return;
            }
            Regions[regionName].RequestNavigate(source, navigationCallback, navigationParameters);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
                return;
            lock (pendingTargets)
                pendingTargets.Add(new WeakReference(d));
            if (d is FrameworkElement element)
            {
                element.Loaded += (s, args) => TryCreateRegion(element);
                element.Unloaded += (s, args) => RemoveRegion(element);
            }
            TryCreateRegion(d);
        }

        private static void TryCreateRegion(DependencyObject target)
        {
            if (target.GetValue(CreatedRegionProperty) is IRegion created)
            {
                // The element came back (e.g. a view shown again): its region goes back into its manager.
                if (created.RegionManager == null && FindRegionManager(target) is IRegionManager again && !again.Regions.ContainsRegionWithName(created.Name))
                    again.Regions.Add(created);
                return;
            }
            var regionManager = FindRegionManager(target);
            if (regionManager == null)
                return;
            var regionName = GetRegionName(target);
            if (string.IsNullOrEmpty(regionName))
                return;
            var mappings = (RegionAdapterMappings)ContainerAccess.Resolve(typeof(RegionAdapterMappings));
            var region = mappings.GetMapping(target.GetType()).Initialize(target, regionName);
            target.SetValue(CreatedRegionProperty, region);
            lock (pendingTargets)
                pendingTargets.RemoveAll(r => r.Target == target);
            regionManager.Regions.Add(region);
        }

        private static void RemoveRegion(DependencyObject target)
        {
            if (target.GetValue(CreatedRegionProperty) is IRegion region && region.RegionManager is IRegionManager regionManager
                && FindRegionManager(target) == null)
            {
                regionManager.Regions.Remove(region.Name);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                if (GetRegionManager(current) is IRegionManager regionManager)
                    return regionManager;
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent != null)
                return parent;
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                parent = VisualTreeHelper.GetParent(element);
            return parent ?? (element as FrameworkElement)?.TemplatedParent;
        }
    }
}
