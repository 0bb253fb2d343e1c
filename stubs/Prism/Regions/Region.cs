// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

namespace Prism.Regions
{
    /// <summary>A read-only, observable list of the views (or the active views) of a region.</summary>
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    /// <summary>A named place in the UI that holds views, of which some are active.</summary>
    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionBehaviorCollection Behaviors { get; }

        IRegionNavigationService NavigationService { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);

        object GetView(string viewName);

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    /// <summary>Orders the views of a region by their hint, ordinal; views without a hint come after, in the order they came.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; }
    }

    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();

        public ViewsCollection()
        {
            items.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value) => items.Contains(value);

        public IEnumerator<object> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Insert(object view)
        {
            var hint = GetHint(view);
            var index = items.Count;
            if (hint != null)
            {
                index = 0;
                while (index < items.Count && GetHint(items[index]) is string other && string.CompareOrdinal(other, hint) <= 0)
                    index++;
            }
            items.Insert(index, view);
        }

        internal void Add(object view) => items.Add(view);

        internal bool Remove(object view) => items.Remove(view);

        private static string GetHint(object view) => view.GetType().GetCustomAttribute<ViewSortHintAttribute>()?.Hint;
    }

    /// <summary>A region where any number of views can be active.</summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();
        private readonly Dictionary<object, string> viewNames = new Dictionary<object, string>();
        private IRegionNavigationService navigationService;
        private IRegionManager regionManager;

        public Region()
        {
            Behaviors = new RegionBehaviorCollection(this);
        }

        /// <summary>
        /// Any name can be set here, any number of times, while Prism throws on a null or empty
        /// name and on changing a name once it is set.
        /// </summary>
        public string Name { get; set; }

        public virtual IViewsCollection Views => views;

        public virtual IViewsCollection ActiveViews => activeViews;

        public IRegionManager RegionManager
        {
            get => regionManager;
            set
            {
                regionManager = value;
                foreach (var view in views)
                    AttachRegionManager(view);
            }
        }

        public IRegionBehaviorCollection Behaviors { get; }

        public IRegionNavigationService NavigationService
        {
            get
            {
                if (navigationService == null)
                {
                    // This stub builds the navigation service directly, while Prism resolves it
                    // from the container.
                    navigationService = new RegionNavigationService(new RegionNavigationContentLoader(), new RegionNavigationJournal());
                    navigationService.Region = this;
                }
                return navigationService;
            }
            set => navigationService = value;
        }

        public IRegionManager Add(object view) => Add(view, null);

        public virtual IRegionManager Add(object view, string viewName)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            if (views.Contains(view))
                throw new InvalidOperationException("The view already exists in the region.");
            // A null name is accepted here and the view is added unnamed, while Prism's
            // two-argument Add throws on a null or empty name.
            if (viewName != null)
            {
                if (viewNames.ContainsValue(viewName))
                    throw new InvalidOperationException($"A view with the name '{viewName}' already exists in the region.");
                viewNames[view] = viewName;
            }
            AttachRegionManager(view);
            views.Insert(view);
            return RegionManager;
        }

        public virtual void Remove(object view)
        {
            if (!views.Contains(view))
                throw new ArgumentException("The view does not exist in the region.", nameof(view));
            activeViews.Remove(view);
            views.Remove(view);
            viewNames.Remove(view);
        }

        public virtual void Activate(object view)
        {
            if (!views.Contains(view))
                throw new ArgumentException("The view does not exist in the region.", nameof(view));
            if (!activeViews.Contains(view))
                activeViews.Add(view);
        }

        public virtual void Deactivate(object view)
        {
            // A view that is not in the region is ignored here, while Prism throws an
            // ArgumentException.
            activeViews.Remove(view);
        }

        /// <summary>A view without a region manager of its own takes the region's, so regions inside it find their manager.</summary>
        private void AttachRegionManager(object view)
        {
            if (view is System.Windows.DependencyObject dependencyObject && regionManager != null && Regions.RegionManager.GetRegionManager(dependencyObject) == null)
                Regions.RegionManager.SetRegionManager(dependencyObject, regionManager);
        }

        public object GetView(string viewName)
        {
            // A null name gives null here, since no view is stored under null, while Prism throws
            // on a null or empty name.
            return viewNames.FirstOrDefault(pair => pair.Value == viewName).Key;
        }

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            NavigationService.RequestNavigate(target, navigationCallback, navigationParameters);
        }
    }

    /// <summary>A region with at most one active view: activating a view deactivates the others.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            var current = ActiveViews.FirstOrDefault();
            if (current != null && current != view)
                Deactivate(current);
            base.Activate(view);
        }
    }

    /// <summary>A region whose views are always all active.</summary>
    public class AllActiveRegion : Region
    {
        public override IViewsCollection ActiveViews => Views;

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Deactivation is not possible in this type of region.");
        }
    }

    /// <summary>The regions a region manager knows, by name.</summary>
    public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    internal sealed class RegionCollection : IRegionCollection
    {
        private readonly List<IRegion> regions = new List<IRegion>();
        private readonly IRegionManager regionManager;

        public RegionCollection(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IRegion this[string regionName]
        {
            get
            {
                var region = regions.FirstOrDefault(r => r.Name == regionName);
                if (region == null)
                    throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");
                return region;
            }
        }

        public void Add(IRegion region)
        {
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            if (region.Name == null)
                throw new InvalidOperationException("The region name cannot be null.");
            if (ContainsRegionWithName(region.Name))
                throw new ArgumentException($"Region with the given name is already registered: {region.Name}");
            regions.Add(region);
            region.RegionManager = regionManager;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, regions.Count - 1));
        }

        public bool Remove(string regionName)
        {
            var region = regions.FirstOrDefault(r => r.Name == regionName);
            if (region == null)
                return false;
            var index = regions.IndexOf(region);
            regions.RemoveAt(index);
            region.RegionManager = null;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, region, index));
            return true;
        }

        public bool ContainsRegionWithName(string regionName) => regions.Any(r => r.Name == regionName);

        public IEnumerator<IRegion> GetEnumerator() => regions.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
