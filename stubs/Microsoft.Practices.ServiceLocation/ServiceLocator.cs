// Stand-in for the unserved package CommonServiceLocator 1.3 (namespace Microsoft.Practices.ServiceLocation):
// only the members this project calls, handed on to the served CommonServiceLocator 2.0.5.

namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>A service locator of the old namespace; its lookups are those of CommonServiceLocator.</summary>
    public interface IServiceLocator : CommonServiceLocator.IServiceLocator
    {
    }

    public delegate IServiceLocator ServiceLocatorProvider();

    /// <summary>The application's current service locator.</summary>
    public static class ServiceLocator
    {
        public static IServiceLocator Current => (IServiceLocator)CommonServiceLocator.ServiceLocator.Current;

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => newProvider());
        }
    }
}
