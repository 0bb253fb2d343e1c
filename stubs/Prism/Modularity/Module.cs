// Stand-in for the unserved package Prism 8 (Prism.Core): only the members this project calls.
using System;
using Prism.Ioc;

namespace Prism.Modularity
{
    /// <summary>A module: registers its types, then is initialized.</summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public class ModuleInitializer : IModuleInitializer
    {
        private readonly IContainerExtension containerExtension;

        public ModuleInitializer(IContainerExtension containerExtension)
        {
            this.containerExtension = containerExtension ?? throw new ArgumentNullException(nameof(containerExtension));
        }

        public void Initialize(IModuleInfo moduleInfo)
        {
            var moduleType = Type.GetType(moduleInfo.ModuleType, throwOnError: true);
            // Errors from finding the type, resolving it or either module call escape as they are
            // here, while Prism wraps them in ModuleInitializeException.
            var module = (IModule)containerExtension.Resolve(moduleType);
            module.RegisterTypes(containerExtension);
            module.OnInitialized(containerExtension);
        }
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule
            => catalog.AddModule<T>(typeof(T).Name, mode);

        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, string name, InitializationMode mode = InitializationMode.WhenAvailable) where T : IModule
            => catalog.AddModule(new ModuleInfo(name, typeof(T).AssemblyQualifiedName) { InitializationMode = mode });
    }
}
