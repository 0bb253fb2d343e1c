/*
 * Turns configured paths into absolute ones anchored at a base directory inside the machine-wide
 * common application data folder. Directory and file paths differ only on empty input: an empty
 * directory path yields the base directory itself, while an empty file path throws. Anything else
 * goes through ResolveAbsolutePath.
 */
using System;
using System.IO;

namespace WellaLio.Helpers
{
    public class GarleliaPathResolver
    {
        /// <summary>
        /// Computed once, when the type is initialized; the directory is not created here.
        /// </summary>
        public static string AppDataDirectoryPath { get; } = GetAppDataDirectoryPath();

        internal static string ResolveAbsoluteDirectoryPath(string relativeOrAbsoluteDirectoryPath)
        {
            // Null and "" map to the base directory, but a whitespace string such as " " is not
            // caught here and goes on to be combined.
            if (string.IsNullOrEmpty(relativeOrAbsoluteDirectoryPath))
                return AppDataDirectoryPath;

            return ResolveAbsolutePath(relativeOrAbsoluteDirectoryPath);
        }

        internal static string ResolveAbsoluteFilePath(string relativeOrAbsoluteFilePath)
        {
            if (string.IsNullOrEmpty(relativeOrAbsoluteFilePath))
                throw new ArgumentNullException(nameof(relativeOrAbsoluteFilePath));

            return ResolveAbsolutePath(relativeOrAbsoluteFilePath);
        }

        private static string ResolveAbsolutePath(string relativeOrAbsolutePath)
        {
            if (string.IsNullOrEmpty(relativeOrAbsolutePath))
                throw new ArgumentNullException(nameof(relativeOrAbsolutePath));

            // A rooted path is returned unchanged. A relative one is joined, e.g. "receipts"
            // becomes CommonApplicationData/CyroRex/Portos.garleLia/receipts.
            if (Path.IsPathRooted(relativeOrAbsolutePath))
                return relativeOrAbsolutePath;
            
            return Path.Combine(AppDataDirectoryPath, relativeOrAbsolutePath);
        }

        private static string GetAppDataDirectoryPath()
        {
            // This folder is shared by all users of the machine; two fixed folder names are
            // appended to it.
            string commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            return Path.Combine(
                commonAppDataFolderPath,
                "CyroRex",
                "Portos.garleLia");
        }
    }
}
