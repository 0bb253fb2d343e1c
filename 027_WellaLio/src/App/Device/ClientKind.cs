using System.Runtime.InteropServices;
using WellaLio;

namespace App.Device;

/// <summary>
/// The platform a client runs on: operating system, process architecture, and the system's description and version.
/// </summary>
internal sealed class ClientKind
{
    private ClientKind(WellaLio.OperatingSystem platform, Architecture architecture, string? description, string? version)
    {
        Platform = platform;
        Architecture = architecture;
        Description = description;
        Version = version;
    }

    /// <summary>
    /// The console process this library runs in, on the current operating system.
    /// </summary>
    public static ClientKind Console { get; } = FromOperatingSystem(OperatingSystemInfo.Current);

    public WellaLio.OperatingSystem Platform { get; }

    public Architecture Architecture { get; }

    public string? Description { get; }

    public string? Version { get; }

    private static ClientKind FromOperatingSystem(OperatingSystemInfo info) =>
        new(info.Platform.GetValueOrDefault(), info.Architecture, info.Description, info.Version);
}
