/*
 * Resolves storage file and directory paths against a per-platform application data folder, which
 * is computed once when the class is first used. Relative paths are joined to that folder. Rooted
 * paths and absolute non-file URIs pass through unchanged. The directory variant falls back to the
 * folder itself for null or empty input.
 */
using System;
using System.Runtime.InteropServices;

namespace WellaLio.Helpers
{
    internal static class GarleLiaPathHelper
    {
        /// <summary>
        /// The static initializer sets this once; on an unsupported platform the
        /// NotImplementedException surfaces as a TypeInitializationException the first time any
        /// member is accessed.
        /// </summary>
        public static string AppDataDirectoryPath { get; } = GetAppDataDirectoryPath();

        internal static string GetAbsoluteDirectoryPath(string relativeOrAbsoluteDirectoryPath)
        {
            if (string.IsNullOrEmpty(relativeOrAbsoluteDirectoryPath))
            {
                return AppDataDirectoryPath;
            }

            return GetAbsolutePath(relativeOrAbsoluteDirectoryPath);
        }

        public static string GetAbsoluteFilePath(string relativeOrAbsoluteFilePath)
        {
            if (string.IsNullOrEmpty(relativeOrAbsoluteFilePath))
            {
                throw new ArgumentNullException(nameof(relativeOrAbsoluteFilePath));
            }

            return GetAbsolutePath(relativeOrAbsoluteFilePath);
        }

        private static string GetAbsolutePath(string relativeOrAbsolutePath)
        {
            if (string.IsNullOrEmpty(relativeOrAbsolutePath))
            {
                throw new ArgumentNullException(nameof(relativeOrAbsolutePath));
            }

            // Parsing as a URI separates absolute non-file URIs, which are returned as they are,
            // from relative and file paths. Example: "index.db" is relative and not rooted, so it
            // becomes AppDataDirectoryPath combined with "index.db".
            var uri = new Uri(relativeOrAbsolutePath, UriKind.RelativeOrAbsolute);
            var result = relativeOrAbsolutePath;

            if (!uri.IsAbsoluteUri || uri.Scheme == Uri.UriSchemeFile)
            {
                if (System.IO.Path.IsPathRooted(relativeOrAbsolutePath))
                {
                    return relativeOrAbsolutePath;
                }
                result = System.IO.Path.Combine(AppDataDirectoryPath, relativeOrAbsolutePath);
            }
            return result;
        }

        private static string GetAppDataDirectoryPath()
        {
            Environment.SpecialFolder specialFolder;

            // Windows is checked first and uses the machine-wide folder; Linux and macOS use the
            // per-user folder, as do phones and tablets on any other platform.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                specialFolder = Environment.SpecialFolder.CommonApplicationData;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) || RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                specialFolder = Environment.SpecialFolder.ApplicationData;
            }
            else if (DeviceHelper.IsPortable())
            {
                specialFolder = Environment.SpecialFolder.ApplicationData;
            }
            else
            {
                throw new NotImplementedException("Unknown OS platform or device.");
            }

            return System.IO.Path.Combine(Environment.GetFolderPath(specialFolder), "CyroRex", "Portos.garleLia");
        }
    }
}
