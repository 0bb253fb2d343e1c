/*
 * Builds the client agent description from the executing assembly's name and informational version
 * plus a fixed protocol version. It is built on first access and then cached for all later reads.
 */
using System.Reflection;

using SemanticVersioning;

namespace CyroRex.Expose.Net;

internal static class Constants
{
    private static readonly object AgentSyncRoot = new();
    private static ExposeClientAgent? _agent;

    public static ExposeClientAgent Agent
    {
        get
        {
            // The lock keeps concurrent first reads from building two agents.
            lock (AgentSyncRoot)
            {
                return _agent ??= GetAgent();
            }
        }
    }

    private static ExposeClientAgent GetAgent()
    {
        var assembly = Assembly.GetExecutingAssembly();
        var productName = assembly.GetName().Name;
        var productVersion = SemanticVersioning.Version.Parse(assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion, false);
        var productProtocolVersion = "1.1";
        return new ExposeClientAgent(productName, productVersion, productProtocolVersion);
    }
}
