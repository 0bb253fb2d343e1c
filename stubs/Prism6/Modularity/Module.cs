// Stand-in for the unserved package Prism 6 (Prism.Wpf): only the members this project calls.
using System;

namespace Prism.Modularity
{
    /// <summary>A module: initialized once, after the modules it depends on.</summary>
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInitializer : IModuleInitializer
    {
        public void Initialize(IModuleInfo moduleInfo)
        {
            var moduleType = Type.GetType(moduleInfo.ModuleType, throwOnError: true);
            var module = (IModule)ContainerAccess.Resolve(moduleType);
            module.Initialize();
        }
    }
}
