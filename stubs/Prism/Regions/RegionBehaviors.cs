// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Prism.Common;

namespace Prism.Regions
{
    /// <summary>Logic attached to a region.</summary>
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    public abstract class RegionBehavior : IRegionBehavior
    {
        private IRegion region;

        public IRegion Region
        {
            get => region;
            set
            {
                if (IsAttached)
                    throw new InvalidOperationException("The Region property cannot be set after the behavior is attached.");
                region = value;
            }
        }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (region == null)
                throw new InvalidOperationException("The Region property must be set before the behavior is attached.");
            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    /// <summary>The behaviors of one region, by key; adding one attaches it.</summary>
    public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
    {
        void Add(string key, IRegionBehavior regionBehavior);

        bool ContainsKey(string key);

        IRegionBehavior this[string key] { get; }
    }

    internal sealed class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion region;
        private readonly Dictionary<string, IRegionBehavior> behaviors = new Dictionary<string, IRegionBehavior>();

        public RegionBehaviorCollection(IRegion region)
        {
            this.region = region;
        }

        public IRegionBehavior this[string key] => behaviors[key];

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (regionBehavior == null)
                throw new ArgumentNullException(nameof(regionBehavior));
            if (behaviors.ContainsKey(key))
                throw new ArgumentException("Could not add duplicate behavior with same key.", nameof(key));
            behaviors.Add(key, regionBehavior);
            regionBehavior.Region = region;
            regionBehavior.Attach();
        }

        public bool ContainsKey(string key) => behaviors.ContainsKey(key);

        public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator() => behaviors.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The behaviors every new region gets, by key; they are made through the container.</summary>
    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);

        bool ContainsKey(string behaviorKey);

        IRegionBehavior CreateFromKey(string key);
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly List<KeyValuePair<string, Type>> registeredBehaviors = new List<KeyValuePair<string, Type>>();

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (behaviorKey == null)
                throw new ArgumentNullException(nameof(behaviorKey));
            if (behaviorType == null)
                throw new ArgumentNullException(nameof(behaviorType));
            if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
                throw new ArgumentException($"Type {behaviorType} does not implement IRegionBehavior.", nameof(behaviorType));
            if (ContainsKey(behaviorKey))
                return;
            registeredBehaviors.Add(new KeyValuePair<string, Type>(behaviorKey, behaviorType));
        }

        public bool ContainsKey(string behaviorKey) => registeredBehaviors.Any(b => b.Key == behaviorKey);

        public IRegionBehavior CreateFromKey(string key)
        {
            // An unregistered key makes First throw InvalidOperationException here, while Prism
            // throws an ArgumentException.
            var behaviorType = registeredBehaviors.First(b => b.Key == key).Value;
            return (IRegionBehavior)ContainerAccess.Resolve(behaviorType);
        }

        public IEnumerator<string> GetEnumerator() => registeredBehaviors.Select(b => b.Key).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Fills a new region with the views registered for its name, now and later.</summary>
    public class AutoPopulateRegionBehavior : RegionBehavior
    {
        public const string BehaviorKey = "AutoPopulate";

        private readonly IRegionViewRegistry regionViewRegistry;

        public AutoPopulateRegionBehavior(IRegionViewRegistry regionViewRegistry)
        {
            this.regionViewRegistry = regionViewRegistry;
        }

        protected override void OnAttach()
        {
            // A region without a name is never populated here, while Prism waits for the name to
            // be set and then populates the region.
            if (string.IsNullOrEmpty(Region.Name))
                return;
            foreach (var view in regionViewRegistry.GetContents(Region.Name))
            {
                if (!Region.Views.Contains(view))
                    Region.Add(view);
            }
            regionViewRegistry.ContentRegistered += OnViewRegistered;
        }

        private void OnViewRegistered(object sender, ViewRegisteredEventArgs e)
        {
            if (e.RegionName == Region.Name)
            {
                var view = e.GetView();
                if (!Region.Views.Contains(view))
                    Region.Add(view);
            }
        }
    }

    /// <summary>Keeps IActiveAware.IsActive of views and their view models in step with the active views of the region.</summary>
    public class RegionActiveAwareBehavior : RegionBehavior
    {
        public const string BehaviorKey = "ActiveAware";

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
        }

        private static void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                    MvvmHelpers.ViewAndViewModelAction<IActiveAware>(item, activeAware => activeAware.IsActive = true);
            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                    MvvmHelpers.ViewAndViewModelAction<IActiveAware>(item, activeAware => activeAware.IsActive = false);
        }
    }
}
