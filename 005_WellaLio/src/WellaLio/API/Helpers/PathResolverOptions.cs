/*
 * Settings for PathResolver: file names for host, app and general configuration, plus the plain
 * and structured log file paths. Each of these falls back to a built-in default when unset or set
 * to null, so their getters never return null.
 */
namespace WellaLio.API.Helpers;

public sealed class PathResolverOptions
{
    private string? _hostConfigurationFileName;
    private string? _appConfigurationFileName;
    private string? _configurationFileName;
    private string? _logsPath;
    private string? _structuredLogsPath;
    private string? _appDataDirectoryPath;

    internal const string DefaultHostConfigurationFileName = "hostsettings.json";
    internal const string DefaultAppConfigurationFileName = "appsettings.json";
    internal const string DefaultConfigurationFileName = "settings.json";
    /// <summary>
    /// Relative paths, rooted later by PathResolver against the directory it picks for the
    /// environment.
    /// </summary>
    internal const string DefaultLogsPath = "Logs/log-.txt";
    internal const string DefaultStructuredLogsPath = "Logs/Structured/log-.json";

    public const string DefaultLanguage = "sk-SK";

    /// <summary>
    /// AllowNull on the setters lets a caller assign null to restore the default, even though the
    /// property type is non-nullable.
    /// </summary>
    public string HostConfigurationFileName
    {
        get => _hostConfigurationFileName ?? DefaultHostConfigurationFileName;
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set => _hostConfigurationFileName = value;
    }

    public string AppConfigurationFileName
    {
        get => _appConfigurationFileName ?? DefaultAppConfigurationFileName;
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set => _appConfigurationFileName = value;
    }

    public string ConfigurationFileName
    {
        get => _configurationFileName ?? DefaultConfigurationFileName;
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set => _configurationFileName = value;
    }

    public string LogsPath
    {
        get => _logsPath ?? DefaultLogsPath;
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set => _logsPath = value;
    }

    public string StructuredLogsPath
    {
        get => _structuredLogsPath ?? DefaultStructuredLogsPath;
        [param: System.Diagnostics.CodeAnalysis.AllowNull]
        set => _structuredLogsPath = value;
    }

    /// <summary>
    /// Has no default; null or empty keeps the current GarleLiaPath value in PathResolver.
    /// </summary>
    public string? AppDataDirectoryPath
    {
        get => _appDataDirectoryPath;
        set => _appDataDirectoryPath = value;
    }
}
