// Stand-in for the unserved package Prism: how the region and navigation code reaches the application's container.
using System;
using Prism.Ioc;

namespace Prism
{
    internal static class ContainerAccess
    {
        public static object Resolve(Type type) => ContainerLocator.Container.Resolve(type);

        public static object Resolve(Type type, string name) => ContainerLocator.Container.Resolve(type, name);
    }
}
