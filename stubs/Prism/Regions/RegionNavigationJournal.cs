// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    /// <summary>One step in the navigation history of a region.</summary>
    public interface IRegionNavigationJournalEntry
    {
        Uri Uri { get; set; }

        NavigationParameters Parameters { get; set; }
    }

    public class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public Uri Uri { get; set; }

        public NavigationParameters Parameters { get; set; }
    }

    /// <summary>The back and forward history of the navigations of one region.</summary>
    public interface IRegionNavigationJournal
    {
        bool CanGoBack { get; }

        bool CanGoForward { get; }

        IRegionNavigationJournalEntry CurrentEntry { get; }

        IRegionNavigationService NavigationTarget { get; set; }

        void GoBack();

        void GoForward();

        void RecordNavigation(IRegionNavigationJournalEntry entry, bool persistInHistory);

        void Clear();
    }

    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<IRegionNavigationJournalEntry> backStack = new Stack<IRegionNavigationJournalEntry>();
        private readonly Stack<IRegionNavigationJournalEntry> forwardStack = new Stack<IRegionNavigationJournalEntry>();
        private bool isNavigatingInternal;
        private bool currentPersisted;

        public IRegionNavigationService NavigationTarget { get; set; }

        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }

        public bool CanGoBack => backStack.Count > 0;

        public bool CanGoForward => forwardStack.Count > 0;

        public void GoBack()
        {
            if (!CanGoBack)
                return;
            var entry = backStack.Peek();
            InternalNavigate(entry, result =>
            {
                if (result)
                {
                    if (CurrentEntry != null)
                        forwardStack.Push(CurrentEntry);
                    backStack.Pop();
                    CurrentEntry = entry;
                    currentPersisted = true;
                }
            });
        }

        public void GoForward()
        {
            if (!CanGoForward)
                return;
            var entry = forwardStack.Peek();
            InternalNavigate(entry, result =>
            {
                if (result)
                {
                    if (CurrentEntry != null)
                        backStack.Push(CurrentEntry);
                    forwardStack.Pop();
                    CurrentEntry = entry;
                    currentPersisted = true;
                }
            });
        }

        public void RecordNavigation(IRegionNavigationJournalEntry entry, bool persistInHistory)
        {
            if (isNavigatingInternal)
                return;
            if (CurrentEntry != null && currentPersisted)
                backStack.Push(CurrentEntry);
            forwardStack.Clear();
            CurrentEntry = entry;
            currentPersisted = persistInHistory;
        }

        public void Clear()
        {
            CurrentEntry = null;
            backStack.Clear();
            forwardStack.Clear();
        }

        private void InternalNavigate(IRegionNavigationJournalEntry entry, Action<bool> callback)
        {
            isNavigatingInternal = true;
            NavigationTarget.RequestNavigate(entry.Uri, result =>
            {
                isNavigatingInternal = false;
                callback(result.Result == true);
            }, entry.Parameters);
        }
    }
}
