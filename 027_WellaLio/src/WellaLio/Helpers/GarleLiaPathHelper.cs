/*
 * Resolves configured file and directory paths against a per-platform application data folder:
 * rooted paths pass through unchanged, and relative ones are joined under that folder. The base
 * folder is computed once, when the static property is initialized. A missing directory path falls
 * back to that base folder, while a missing file path throws.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace WellaLio.Helpers
{
    public static class GarleLiaPathHelper
    {
        /// <summary>
        /// Computed once during type initialization; on an unsupported OS the exception surfaces as
        /// a type initialization failure on first use of this class.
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

        internal static string GetAbsoluteFilePath(string relativeOrAbsoluteFilePath)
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

            if (Path.IsPathRooted(relativeOrAbsolutePath))
            {
                return relativeOrAbsolutePath;
            }

            // For example, a relative path "logs" becomes the app data folder with "logs" appended
            // as its last segment.
            return Path.Combine(AppDataDirectoryPath, relativeOrAbsolutePath);
        }

        private static string GetAppDataDirectoryPath()
        {
            Environment.SpecialFolder specialFolder;

            // Windows uses the machine-wide common application data folder, Linux and macOS use
            // the per-user application data folder, and any other platform throws.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                specialFolder = Environment.SpecialFolder.CommonApplicationData;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) || RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                specialFolder = Environment.SpecialFolder.ApplicationData;
            }
            else
            {
                throw new NotImplementedException("Unknown OS platform.");
            }

            return Path.Combine(Environment.GetFolderPath(specialFolder), "CyroRex", "Portos.garleLia");
        }
    }
}
