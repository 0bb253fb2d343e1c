// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Regions
{
    public class ViewRegisteredEventArgs : EventArgs
    {
        public ViewRegisteredEventArgs(string regionName, Func<object> getViewDelegate)
        {
            RegionName = regionName;
            GetView = getViewDelegate;
        }

        public string RegionName { get; }

        public Func<object> GetView { get; }
    }

    /// <summary>The views registered for a region name before or after the region exists.</summary>
    public interface IRegionViewRegistry
    {
        event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        IEnumerable<object> GetContents(string regionName);

        void RegisterViewWithRegion(string regionName, Type viewType);

        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
        private readonly List<KeyValuePair<string, Func<object>>> registeredContent = new List<KeyValuePair<string, Func<object>>>();

        public event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        public IEnumerable<object> GetContents(string regionName)
        {
            return registeredContent.Where(c => c.Key == regionName).Select(c => c.Value()).ToList();
        }

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            RegisterViewWithRegion(regionName, () => CreateInstance(viewType));
        }

        /// <summary>A view registered by type is made by the container and gets its view model as Prism 8 gives it.</summary>
        protected virtual object CreateInstance(Type type)
        {
            var view = ContainerAccess.Resolve(type);
            Common.MvvmHelpers.AutowireViewModel(view);
            return view;
        }

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            registeredContent.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
            ContentRegistered?.Invoke(this, new ViewRegisteredEventArgs(regionName, getContentDelegate));
        }
    }
}
