// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Common;

namespace Prism.Regions
{
    /// <summary>Navigates one region: asks the active views to confirm, loads the target view, activates it and records the journal.</summary>
    public interface IRegionNavigationService
    {
        IRegion Region { get; set; }

        IRegionNavigationJournal Journal { get; }

        event EventHandler<RegionNavigationEventArgs> Navigating;

        event EventHandler<RegionNavigationEventArgs> Navigated;

        event EventHandler<RegionNavigationFailedEventArgs> NavigationFailed;

        void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    /// <summary>Finds the view a navigation leads to in the region, or makes it.</summary>
    public interface IRegionNavigationContentLoader
    {
        object LoadContent(IRegion region, NavigationContext navigationContext);
    }

    public class RegionNavigationContentLoader : IRegionNavigationContentLoader
    {
        public object LoadContent(IRegion region, NavigationContext navigationContext)
        {
            var candidateTargetContract = UriParsingHelper.GetPath(navigationContext.Uri);

            var acceptingCandidates = region.Views.Where(view => ViewIsMatch(view.GetType(), candidateTargetContract)).Where(view =>
            {
                var isTarget = true;
                MvvmHelpers.ViewAndViewModelAction<INavigationAware>(view, navigationAware => isTarget &= navigationAware.IsNavigationTarget(navigationContext));
                return isTarget;
            });

            var existing = acceptingCandidates.FirstOrDefault();
            if (existing != null)
                return existing;

            var newView = ContainerAccess.Resolve(typeof(object), candidateTargetContract);
            if (newView == null)
                throw new InvalidOperationException($"Cannot create navigation target '{candidateTargetContract}'.");
            MvvmHelpers.AutowireViewModel(newView);
            if (!region.Views.Contains(newView))
                region.Add(newView);
            return newView;
        }

        private static bool ViewIsMatch(Type viewType, string navigationSegment)
        {
            var names = new[] { viewType.Name, viewType.FullName };
            return names.Any(name => name.Equals(navigationSegment, StringComparison.Ordinal));
        }
    }

    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly IRegionNavigationContentLoader regionNavigationContentLoader;
        private NavigationContext currentNavigationContext;

        public RegionNavigationService(IRegionNavigationContentLoader regionNavigationContentLoader, IRegionNavigationJournal journal)
        {
            this.regionNavigationContentLoader = regionNavigationContentLoader ?? throw new ArgumentNullException(nameof(regionNavigationContentLoader));
            Journal = journal ?? throw new ArgumentNullException(nameof(journal));
            Journal.NavigationTarget = this;
        }

        public IRegion Region { get; set; }

        public IRegionNavigationJournal Journal { get; }

        public event EventHandler<RegionNavigationEventArgs> Navigating;

        public event EventHandler<RegionNavigationEventArgs> Navigated;

        public event EventHandler<RegionNavigationFailedEventArgs> NavigationFailed;

        public void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (navigationCallback == null)
                throw new ArgumentNullException(nameof(navigationCallback));
            try
            {
                DoNavigate(target, navigationCallback, navigationParameters);
            }
            catch (Exception e)
            {
                NotifyNavigationFailed(new NavigationContext(this, target), navigationCallback, e);
            }
        }

        private void DoNavigate(Uri source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (Region == null)
                throw new InvalidOperationException("The navigation service has no region.");

            currentNavigationContext = new NavigationContext(this, source, navigationParameters);
            var navigationContext = currentNavigationContext;
            Navigating?.Invoke(this, new RegionNavigationEventArgs(navigationContext));

            // Each active view, then its view model, may refuse; the navigation goes on only when all have agreed.
            var confirmers = new List<IConfirmNavigationRequest>();
            foreach (var activeView in Region.ActiveViews.ToArray())
                MvvmHelpers.ViewAndViewModelAction<IConfirmNavigationRequest>(activeView, confirmers.Add);

            RequestCanNavigateFrom(confirmers, 0, navigationContext, navigationCallback);
        }

        private void RequestCanNavigateFrom(IList<IConfirmNavigationRequest> confirmers, int index, NavigationContext navigationContext, Action<NavigationResult> navigationCallback)
        {
            if (index == confirmers.Count)
            {
                ExecuteNavigation(navigationContext, navigationCallback);
                return;
            }
            confirmers[index].ConfirmNavigationRequest(navigationContext, canNavigate =>
            {
                if (navigationContext != currentNavigationContext)
                {
                    navigationCallback(new NavigationResult(navigationContext, false));
                    return;
                }
                if (canNavigate)
                    RequestCanNavigateFrom(confirmers, index + 1, navigationContext, navigationCallback);
                else
                    navigationCallback(new NavigationResult(navigationContext, false));
            });
        }

        private void ExecuteNavigation(NavigationContext navigationContext, Action<NavigationResult> navigationCallback)
        {
            try
            {
                foreach (var activeView in Region.ActiveViews.ToArray())
                    MvvmHelpers.ViewAndViewModelAction<INavigationAware>(activeView, navigationAware => navigationAware.OnNavigatedFrom(navigationContext));

                var view = regionNavigationContentLoader.LoadContent(Region, navigationContext);
                Region.Activate(view);

                var persistInHistory = true;
                MvvmHelpers.ViewAndViewModelAction<IJournalAware>(view, journalAware => persistInHistory &= journalAware.PersistInHistory());
                Journal.RecordNavigation(new RegionNavigationJournalEntry { Uri = navigationContext.Uri, Parameters = navigationContext.Parameters }, persistInHistory);

                MvvmHelpers.ViewAndViewModelAction<INavigationAware>(view, navigationAware => navigationAware.OnNavigatedTo(navigationContext));

                navigationCallback(new NavigationResult(navigationContext, true));
                Navigated?.Invoke(this, new RegionNavigationEventArgs(navigationContext));
            }
            catch (Exception e)
            {
                NotifyNavigationFailed(navigationContext, navigationCallback, e);
            }
        }

        private void NotifyNavigationFailed(NavigationContext navigationContext, Action<NavigationResult> navigationCallback, Exception e)
        {
            navigationCallback(new NavigationResult(navigationContext, e));
            NavigationFailed?.Invoke(this, new RegionNavigationFailedEventArgs(navigationContext, e));
        }
    }
}
