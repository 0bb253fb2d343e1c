// Stand-in for the unserved package Prism 6: how the region and navigation code reaches the application's
// container, through the service locator as Prism 6 does.
using System;
using Microsoft.Practices.ServiceLocation;

namespace Prism
{
    internal static class ContainerAccess
    {
        public static object Resolve(Type type) => ServiceLocator.Current.GetInstance(type);

        public static object Resolve(Type type, string name) => ServiceLocator.Current.GetInstance(type, name);
    }
}
