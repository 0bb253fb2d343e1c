/*
 * Registers one shared MaterialDesign snackbar message queue in the Prism container, created by a
 * factory with duplicate discarding on, and returns the registry so calls can chain.
 */
namespace Prism.Ioc;

public static class IContainerRegistryExtensions
{
    public static IContainerRegistry RegisterSnackbar(this IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton(typeof(MaterialDesignThemes.Wpf.ISnackbarMessageQueue),
            container =>
            {
                return new MaterialDesignThemes.Wpf.SnackbarMessageQueue
                {
                    DiscardDuplicates = true
                };
            });
        return containerRegistry;
    }
}
