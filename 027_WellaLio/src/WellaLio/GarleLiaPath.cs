/*
 * Decides where the library's files live. The data directory is computed lazily under a lock,
 * cached, and can be overridden by callers. A helper anchors relative file paths under that
 * directory. On macOS and Linux the base is a fixed directory from the string table, and on other
 * platforms it is the common application data folder. The same sub-path is appended in both cases.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Messages;

namespace WellaLio;

/// <summary>
/// Defines path where garleLia files are stored.
/// </summary>
public static class GarleLiaPath
{
    private static readonly object lockObject = new();

    private static string? appDataDirectoryPath;
    private static string unixBaseDirectoryPath = Strings.Fp();
    private static string subDirectoryPath = Path.Combine(Strings.FQ(), Strings.Fq());

    /// <summary>
    /// Local file system path to directory where garleLia files are stored.
    /// </summary>
    public static string AppDataDirectoryPath
    {
        get
        {
            lock (lockObject)
            {
                // Runs on the first read, and again after null has been set, recomputing and
                // caching the default.
                if (appDataDirectoryPath is null)
                {
                    var basePath = GetBaseAppDataDirectoryPath();
                    var subPath = subDirectoryPath;
                    
                    appDataDirectoryPath = GetPath(basePath, subPath);
                }

                return appDataDirectoryPath;
            }
        }
        [param: AllowNull]
        set
        {
            lock (lockObject)
            {
                appDataDirectoryPath = value;
            }
        }
    }

    internal static string ResolvePath(string? path = null)
    {
        if (string.IsNullOrEmpty(path))
        {
            return AppDataDirectoryPath;
        }

        var uri = new Uri(path, UriKind.RelativeOrAbsolute);

        var finalPath = path;

        // Relative paths and file URIs are treated as file-system paths; other absolute URIs, such
        // as http, come back unchanged.
        if (!uri.IsAbsoluteUri || uri.Scheme == Uri.UriSchemeFile)
        {
            if (Path.IsPathRooted(path))
            {
                return path;
            }

            // For example, "logs" becomes the data directory combined with "logs".
            finalPath = Path.Combine(AppDataDirectoryPath, path);
        }

        return finalPath;
    }

    private static string GetBaseAppDataDirectoryPath()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            return unixBaseDirectoryPath;
        }

        return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    }

    private static string GetPath(string basePath, string subPath)
    {
        return Path.Combine(basePath, subPath);
    }
}
