// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Windows;
using Prism.Mvvm;

namespace Prism.Common
{
    /// <summary>Helpers that look at a view and at its view model (its DataContext).</summary>
    public static class MvvmHelpers
    {
        public static void AutowireViewModel(object viewOrViewModel)
        {
            if (viewOrViewModel is FrameworkElement view && view.DataContext is null && ViewModelLocator.GetAutoWireViewModel(view) is null)
                ViewModelLocator.SetAutoWireViewModel(view, true);
        }

        public static void ViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
                action(viewAsT);
            if (view is FrameworkElement element && element.DataContext is T viewModelAsT)
                action(viewModelAsT);
        }

        public static T GetImplementerFromViewOrViewModel<T>(object view) where T : class
        {
            if (view is T viewAsT)
                return viewAsT;
            return (view as FrameworkElement)?.DataContext as T;
        }
    }
}
