/*
 * Deletes files without throwing and resolves a FileLookupContext into concrete file paths.
 */
using WellaLio.StorageManagement.Migrations.Domain;
using System;
using System.IO;

namespace WellaLio.StorageManagement.Migrations.Helpers
{
    internal static class FileHelper
    {
        public static bool TryDeleteFile(string filePath)
        {
            try
            {
                // Any exception becomes false; File.Delete does not throw for a missing file in an
                // existing directory, so that case returns true.
                File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static FileLookupResult FindFiles(FileLookupContext context)
        {
            // The checks run in order: pattern search, then directory listing, then single file; a
            // non-empty pattern always wins.
            if (!string.IsNullOrEmpty(context.SearchPattern))
            {
                var path = context.Path;

                if (path.Length == 0)
                {
                    path = Directory.GetCurrentDirectory();
                }

                // Only the top directory is searched; subfolders are skipped.
                var files = Directory.GetFiles(path, context.SearchPattern, SearchOption.TopDirectoryOnly);
                return new FileLookupResult(path, false, files);
            }
            else if (Directory.Exists(context.Path))
            {
                // With no pattern, every file directly inside the directory is listed.
                var files = Directory.GetFiles(context.Path);
                return new FileLookupResult(context.Path, false, files);
            }
            else if (File.Exists(context.Path))
            {
                var files = new[] { context.Path };
                return new FileLookupResult(context.Path, true, files);
            }
            else
            {
                // Neither a directory nor a file exists at Path.
                throw new FileNotFoundException("Súbor alebo priečinok nebol nájdený.", context.Path);
            }
        }
    }
}
