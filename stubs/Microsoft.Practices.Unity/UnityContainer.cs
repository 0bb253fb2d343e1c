// Stand-in for the unserved package Unity 4 (namespace Microsoft.Practices.Unity): only the members this project
// calls, handed on to the served Unity 5.11.
using System;
using System.Collections.Generic;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;

namespace Microsoft.Practices.Unity
{
    /// <summary>A Unity container under its Unity 4 name.</summary>
    public interface IUnityContainer : global::Unity.IUnityContainer
    {
    }

    /// <summary>The Unity 5 container, which also resolves itself under its Unity 4 name.</summary>
    public class UnityContainer : global::Unity.UnityContainer, IUnityContainer
    {
        public UnityContainer()
        {
            ((global::Unity.IUnityContainer)this).RegisterInstance(typeof(IUnityContainer), null, this, new ExternallyControlledLifetimeManager());
        }
    }

    /// <summary>One instance per container.</summary>
    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }

    /// <summary>The generic and short forms of the Unity 4 calls.</summary>
    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, ITypeLifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager, injectionMembers);
            return container;
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, ITypeLifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager, injectionMembers);
            return container;
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance)
        {
            container.RegisterInstance(typeof(TInterface), null, instance, new global::Unity.Lifetime.ContainerControlledLifetimeManager());
            return container;
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance, IInstanceLifetimeManager lifetimeManager)
        {
            container.RegisterInstance(typeof(TInterface), null, instance, lifetimeManager);
            return container;
        }

        public static T Resolve<T>(this IUnityContainer container, params ResolverOverride[] overrides)
        {
            return (T)container.Resolve(typeof(T), null, overrides);
        }

        public static object Resolve(this IUnityContainer container, Type type, params ResolverOverride[] overrides)
        {
            return container.Resolve(type, null, overrides);
        }

        public static bool IsRegistered<T>(this IUnityContainer container)
        {
            return container.IsRegistered(typeof(T), null);
        }
    }

    /// <summary>A Microsoft.Practices service locator that resolves from a Unity container.</summary>
    public class UnityServiceLocator : CommonServiceLocator.ServiceLocatorImplBase, ServiceLocation.IServiceLocator
    {
        private readonly global::Unity.IUnityContainer container;

        public UnityServiceLocator(global::Unity.IUnityContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key) => container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => (IEnumerable<object>)container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType), null);
    }
}
