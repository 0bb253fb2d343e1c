// Stand-in for the unserved package Prism (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>The attached property that makes a view get its view model from ViewModelLocationProvider.</summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
                return;
            if ((bool?)e.NewValue == true)
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
        }
    }

    /// <summary>Finds and makes the view model of a view: by registration, else by the Views → ViewModels naming convention.</summary>
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> typeRegistrations = new Dictionary<string, Type>();
        private static Func<Type, object> defaultViewModelFactory = Activator.CreateInstance;

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory)
        {
            defaultViewModelFactory = viewModelFactory;
        }

        public static void Register<T, VM>()
        {
            lock (typeRegistrations)
                typeRegistrations[typeof(T).ToString()] = typeof(VM);
        }

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;
            setDataContextCallback(view, defaultViewModelFactory(viewModelType));
        }

        private static Type GetViewModelType(Type viewType)
        {
            lock (typeRegistrations)
            {
                if (typeRegistrations.TryGetValue(viewType.ToString(), out var registered))
                    return registered;
            }
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}", viewName, suffix, viewType.Assembly.FullName);
            return Type.GetType(viewModelName);
        }
    }
}
