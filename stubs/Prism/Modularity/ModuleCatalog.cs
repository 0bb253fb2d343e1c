// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Prism.Modularity
{
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    /// <summary>A module of the catalog: its name, its type (assembly-qualified) and the modules it needs first.</summary>
    public interface IModuleInfo
    {
        string ModuleName { get; set; }

        string ModuleType { get; set; }

        Collection<string> DependsOn { get; set; }

        InitializationMode InitializationMode { get; set; }

        ModuleState State { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name ?? throw new ArgumentNullException(nameof(name));
            ModuleType = type ?? throw new ArgumentNullException(nameof(type));
            DependsOn = new Collection<string>((dependsOn ?? Array.Empty<string>()).ToList());
        }

        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public Collection<string> DependsOn { get; set; } = new Collection<string>();

        public InitializationMode InitializationMode { get; set; }

        public ModuleState State { get; set; }
    }

    /// <summary>The modules the application loads.</summary>
    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);

        void Initialize();
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> modules = new List<IModuleInfo>();

        public IEnumerable<IModuleInfo> Modules => modules;

        public virtual IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            modules.Add(moduleInfo ?? throw new ArgumentNullException(nameof(moduleInfo)));
            return this;
        }

        public ModuleCatalog AddModule(string moduleName, string moduleType, params string[] dependsOn)
        {
            AddModule(new ModuleInfo(moduleName, moduleType, dependsOn));
            return this;
        }

        /// <summary>Checks the catalog: unique names, known dependencies and no cycles.</summary>
        public virtual void Initialize()
        {
            // Duplicate names give InvalidOperationException in this stub, while Prism throws
            // DuplicateModuleException.
            var duplicate = modules.GroupBy(m => m.ModuleName).FirstOrDefault(g => g.Count() > 1);
            if (duplicate != null)
                throw new InvalidOperationException($"A duplicated module with name {duplicate.Key} has been found by the loader.");
            // Unlike Prism, this stub does not reject a WhenAvailable module that depends on an
            // OnDemand one, so Run loads that OnDemand dependency at startup.
            Sort(modules);
        }

        /// <summary>The modules in an order where each one comes after the modules it depends on.</summary>
        public static IList<IModuleInfo> Sort(IEnumerable<IModuleInfo> modules)
        {
            var byName = modules.ToDictionary(m => m.ModuleName);
            var sorted = new List<IModuleInfo>();
            var visiting = new HashSet<string>();
            void Visit(IModuleInfo module)
            {
                if (sorted.Contains(module))
                    return;
                if (!visiting.Add(module.ModuleName))
                    throw new InvalidOperationException($"At least one cyclic dependency has been found in the module catalog, at {module.ModuleName}.");
                foreach (var dependency in module.DependsOn)
                {
                    if (!byName.TryGetValue(dependency, out var required))
                        throw new InvalidOperationException($"Module {module.ModuleName} depends on {dependency}, which is not in the catalog.");
                    Visit(required);
                }
                visiting.Remove(module.ModuleName);
                sorted.Add(module);
            }
            foreach (var module in byName.Values)
                Visit(module);
            return sorted;
        }
    }

    /// <summary>Makes and initializes one module.</summary>
    public interface IModuleInitializer
    {
        void Initialize(IModuleInfo moduleInfo);
    }

    /// <summary>Loads the modules of the catalog.</summary>
    public interface IModuleManager
    {
        void Run();

        void LoadModule(string moduleName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer moduleInitializer;
        private readonly IModuleCatalog moduleCatalog;

        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog)
        {
            this.moduleInitializer = moduleInitializer ?? throw new ArgumentNullException(nameof(moduleInitializer));
            this.moduleCatalog = moduleCatalog ?? throw new ArgumentNullException(nameof(moduleCatalog));
        }

        /// <summary>Initializes the modules that load when available, each after the modules it depends on.</summary>
        public void Run()
        {
            moduleCatalog.Initialize();
            var sorted = ModuleCatalog.Sort(moduleCatalog.Modules);
            foreach (var module in sorted.Where(m => m.InitializationMode == InitializationMode.WhenAvailable))
                Load(module, sorted);
        }

        public void LoadModule(string moduleName)
        {
            var sorted = ModuleCatalog.Sort(moduleCatalog.Modules);
            var module = sorted.FirstOrDefault(m => m.ModuleName == moduleName)
                ?? throw new InvalidOperationException($"Module {moduleName} is not in the catalog.");
            Load(module, sorted);
        }

        private void Load(IModuleInfo module, IList<IModuleInfo> sorted)
        {
            if (module.State != ModuleState.NotStarted)
                return;
            foreach (var dependency in module.DependsOn)
                Load(sorted.First(m => m.ModuleName == dependency), sorted);
            module.State = ModuleState.Initializing;
            moduleInitializer.Initialize(module);
            module.State = ModuleState.Initialized;
        }
    }
}
