using System;
using System.Reflection;

namespace GarleLia.Results;

/// <summary>
/// Names the product that runs this library (the entry assembly's product, else its name) and the machine it runs on,
/// as the in-memory storage reports them for its product info.
/// </summary>
internal sealed class AssemblyInfoProvider
{
    public static AssemblyInfoProvider Instance { get; } = new();

    private AssemblyInfoProvider()
    {
    }

    public string GetProductName()
    {
        Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(AssemblyInfoProvider).Assembly;
        return assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name!;
    }

    public string GetHardwareId() => Environment.MachineName;
}
