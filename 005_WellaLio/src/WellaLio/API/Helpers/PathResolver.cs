/*
 * Resolves, once in the constructor, the file-system locations the API uses for configuration and
 * logs. Configuration files are looked up first in the application's base directory and, outside
 * Development, then in GarleLiaPath.AppDataDirectoryPath. Log paths are made absolute against the
 * base directory in Development and against the app-data directory otherwise. Resolving may create
 * directories on disk.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Hosting;

namespace WellaLio.API.Helpers;

public class PathResolver
    : IEKasaApiFileSystem
{
    public PathResolver(PathResolverOptions options, string environmentName)
    {
        Guard.IsNotNull(options);
        Guard.IsNotNullOrEmpty(environmentName);

        this.ContentRootPath = this.GetAssemblyDirectoryPath();

        if (!string.IsNullOrEmpty(options.AppDataDirectoryPath))
        {
            // Writes to a static setting, so it affects every later reader of
            // GarleLiaPath.AppDataDirectoryPath in the process.
            GarleLiaPath.AppDataDirectoryPath = options.AppDataDirectoryPath;
        }

        // Development searches only the base directory. Other environments search it first, so a
        // file there wins over one in the app-data directory.
        var configurationDirectories = environmentName == Environments.Development
            ? new[] { this.ContentRootPath }
            : new[] { this.ContentRootPath, GarleLiaPath.AppDataDirectoryPath };

        var environmentDirectory = environmentName == Environments.Development
            ? this.ContentRootPath
            : GarleLiaPath.AppDataDirectoryPath;

        this.HostConfigurationFilePath = ResolveFilePath(options.HostConfigurationFileName, configurationDirectories);
        this.AppConfigurationFilePath = ResolveFilePath(options.AppConfigurationFileName, configurationDirectories);
        // Looks for the environment-specific variant; for example, appsettings.json in Production
        // becomes appsettings.Production.json.
        this.AppEnvConfigurationFilePath = ResolveFilePath(GetConfigurationFileName(options.AppConfigurationFileName, environmentName), configurationDirectories);
        this.ConfigurationFilePath = ResolveFilePath(options.ConfigurationFileName, configurationDirectories);

        this.LogsPath = GetAbsolutePath(environmentDirectory, options.LogsPath);
        this.StructuredLogsPath = GetAbsolutePath(environmentDirectory, options.StructuredLogsPath);
    }

    public string ContentRootPath { get; }

    public string AppConfigurationFilePath { get; }

    public string AppEnvConfigurationFilePath { get; }

    public string HostConfigurationFilePath { get; }

    public string ConfigurationFilePath { get; }

    public string LogsPath { get; }

    public string StructuredLogsPath { get; }

    internal string GetAssemblyDirectoryPath()
    {
        return AppContext.BaseDirectory ?? throw new InvalidOperationException("Invalid assembly location.");
    }

    /// <summary>
    /// Rooted paths and absolute non-file URIs are returned as given, and relative ones are joined
    /// to pathRoot. For example, the default Logs/log-.txt ends up under pathRoot's Logs folder.
    /// </summary>
    private string GetAbsolutePath(string pathRoot, params string[] paths)
    {
        Guard.IsNotNull(paths);

        var resultPath = Path.Combine(paths);

        var uri = new Uri(resultPath, UriKind.RelativeOrAbsolute);

        var absolutePath = resultPath;

        if (!uri.IsAbsoluteUri || uri.Scheme == Uri.UriSchemeFile)
        {
            if (Path.IsPathRooted(resultPath))
                return resultPath;

            absolutePath = Path.Combine(pathRoot ?? string.Empty, resultPath);
        }

        return absolutePath;
    }

    /// <summary>
    /// Inserts the environment name before the extension and keeps any directory part. A null or
    /// empty environment name returns the input unchanged.
    /// </summary>
    private static string GetConfigurationFileName(string filePath, string? environmentName = null)
    {
        Guard.IsNotNullOrEmpty(filePath);

        if (string.IsNullOrEmpty(environmentName))
            return filePath;

        var fileName = Path.GetFileName(filePath);
        var fileNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
        var fileExtension = Path.GetExtension(fileName);
        var directoryPath = Path.GetDirectoryName(filePath);

        var environmentSpecificFileName = $"{fileNameWithoutExt}.{environmentName}{fileExtension}";

        directoryPath ??= string.Empty;

        return Path.Combine(directoryPath, environmentSpecificFileName);
    }

    /// <summary>
    /// Returns the first candidate that exists on disk. When none exists, it returns the candidate
    /// in the last directory and creates that candidate's directory.
    /// </summary>
    private static string ResolveFilePath(string fileName, params string?[] directories)
    {
        Guard.IsNotNullOrWhiteSpace(fileName);
        Guard.IsNotNull(directories);
        Guard.IsNotEmpty(directories);

        string filePath = "";
        var createDirectory = true;

        // Check File
        foreach (var directory in directories)
        {
            filePath = Path.Combine(directory ?? string.Empty, fileName);

            if (File.Exists(filePath))
            {
                createDirectory = false;
                break;
            }
        }

        if (createDirectory)
        {
            var directory = Path.GetDirectoryName(filePath);

            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
        }

        return filePath;
    }
}
