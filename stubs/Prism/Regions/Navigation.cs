// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using Prism.Common;

namespace Prism.Regions
{
    /// <summary>Values handed to the target of a navigation.</summary>
    public class NavigationParameters : ParametersBase
    {
        public NavigationParameters()
        {
        }

        public NavigationParameters(string query)
            : base(query)
        {
        }
    }

    /// <summary>One navigation request: the service that runs it, the target and its parameters.</summary>
    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri)
            : this(navigationService, uri, null)
        {
        }

        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters navigationParameters)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = uri != null ? UriParsingHelper.ParseQuery(uri) : new NavigationParameters();
            if (navigationParameters != null)
            {
                foreach (var parameter in navigationParameters)
                    Parameters.Add(parameter.Key, parameter.Value);
            }
        }

        public IRegionNavigationService NavigationService { get; }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }

    /// <summary>The outcome of a navigation: true, false (refused) or an error.</summary>
    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public bool? Result { get; }

        public Exception Error { get; }

        public NavigationContext Context { get; }
    }

    /// <summary>A view or view model told when it is navigated to or from.</summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>A view or view model asked whether the navigation away from it may go on.</summary>
    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
    }

    /// <summary>A view or view model that decides whether its navigation is kept in the journal.</summary>
    public interface IJournalAware
    {
        bool PersistInHistory();
    }

    public class RegionNavigationEventArgs : EventArgs
    {
        public RegionNavigationEventArgs(NavigationContext navigationContext)
        {
            NavigationContext = navigationContext ?? throw new ArgumentNullException(nameof(navigationContext));
        }

        public NavigationContext NavigationContext { get; }

        public Uri Uri => NavigationContext.Uri;
    }

    public class RegionNavigationFailedEventArgs : EventArgs
    {
        public RegionNavigationFailedEventArgs(NavigationContext navigationContext, Exception error)
        {
            NavigationContext = navigationContext;
            Error = error;
        }

        public NavigationContext NavigationContext { get; }

        public Exception Error { get; }
    }

    internal static class UriParsingHelper
    {
        public static string GetPath(Uri uri)
        {
            var text = uri.IsAbsoluteUri ? uri.AbsolutePath.TrimStart('/') : uri.OriginalString;
            var query = text.IndexOf('?');
            return query < 0 ? text : text.Substring(0, query);
        }

        public static NavigationParameters ParseQuery(Uri uri)
        {
            var text = uri.IsAbsoluteUri ? uri.Query : uri.OriginalString;
            var query = text.IndexOf('?');
            return query < 0 ? new NavigationParameters() : new NavigationParameters(text.Substring(query));
        }
    }
}
