// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;

namespace Prism.Ioc
{
    /// <summary>Registrations into the application's container.</summary>
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterInstance(Type type, object instance, string name);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to, string name);

        IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factoryMethod);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        IContainerRegistry Register(Type type, Func<IContainerProvider, object> factoryMethod);

        bool IsRegistered(Type type);

        bool IsRegistered(Type type, string name);
    }

    /// <summary>Resolutions from the application's container.</summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, params (Type Type, object Instance)[] parameters);

        object Resolve(Type type, string name);

        object Resolve(Type type, string name, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
        void FinalizeExtension();
    }

    public interface IContainerExtension<TContainer> : IContainerExtension
    {
        TContainer Instance { get; }
    }

    /// <summary>The application's container, for code that cannot have it injected.</summary>
    public static class ContainerLocator
    {
        private static Lazy<IContainerExtension> lazyContainer;
        private static IContainerExtension current;

        public static IContainerExtension Current => current ??= lazyContainer?.Value;

        public static IContainerProvider Container => Current;

        public static void SetContainerExtension(Func<IContainerExtension> factory)
        {
            lazyContainer = new Lazy<IContainerExtension>(factory);
        }

        public static void ResetContainer()
        {
            current = null;
            lazyContainer = null;
        }
    }

    /// <summary>The generic forms of the container calls, and the registrations of views for navigation and dialogs.</summary>
    public static class ContainerGenericExtensions
    {
        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance)
            => containerRegistry.RegisterInstance(typeof(TInterface), instance);

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance, string name)
            => containerRegistry.RegisterInstance(typeof(TInterface), instance, name);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry)
            => containerRegistry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry, string name) where TTo : TFrom
            => containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo), name);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry, Func<IContainerProvider, object> factoryMethod)
            => containerRegistry.RegisterSingleton(typeof(T), factoryMethod);

        public static IContainerRegistry Register<T>(this IContainerRegistry containerRegistry)
            => containerRegistry.Register(typeof(T), typeof(T));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry, string name) where TTo : TFrom
            => containerRegistry.Register(typeof(TFrom), typeof(TTo), name);

        public static IContainerRegistry Register<T>(this IContainerRegistry containerRegistry, Func<IContainerProvider, object> factoryMethod)
            => containerRegistry.Register(typeof(T), factoryMethod);

        public static bool IsRegistered<T>(this IContainerRegistry containerRegistry) => containerRegistry.IsRegistered(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, params (Type Type, object Instance)[] parameters) => (T)provider.Resolve(typeof(T), parameters);

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);

        /// <summary>Registers a view for navigation under the given name (else its type name).</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
            => containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        /// <summary>Registers a view for navigation with the view model it gets.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
        {
            Mvvm.ViewModelLocationProvider.Register<TView, TViewModel>();
            return containerRegistry.RegisterForNavigation<TView>(name);
        }

        /// <summary>Registers a dialog view under the given name (else its type name).</summary>
        public static IContainerRegistry RegisterDialog<TView>(this IContainerRegistry containerRegistry, string name = null)
            => containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        /// <summary>Registers a dialog view with the view model it gets.</summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TViewModel : Services.Dialogs.IDialogAware
        {
            Mvvm.ViewModelLocationProvider.Register<TView, TViewModel>();
            return containerRegistry.RegisterDialog<TView>(name);
        }

        /// <summary>Registers the window that hosts dialogs.</summary>
        public static IContainerRegistry RegisterDialogWindow<TWindow>(this IContainerRegistry containerRegistry) where TWindow : Services.Dialogs.IDialogWindow
            => containerRegistry.Register(typeof(Services.Dialogs.IDialogWindow), typeof(TWindow));
    }
}
