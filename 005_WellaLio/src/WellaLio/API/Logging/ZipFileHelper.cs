/*
 * Writes a new zip archive at the given path, replacing any existing file. Each ZipEntry becomes
 * an entry holding the source file's bytes and last-write time.
 */
using System.IO.Compression;

namespace WellaLio.API.Logging;

internal static class ZipFileHelper
{
    public static void Create(string archiveFileName, params ZipEntry[] entries)
    {
        using var fileStream = new FileStream(archiveFileName, FileMode.Create);

        using var archive = new ZipArchive(fileStream, ZipArchiveMode.Create);

        foreach (var entry in entries)
        {
            // Entries with a directory part also get an explicit folder entry ending in a slash.
            var folderName = Path.GetDirectoryName(entry.FileName)?.TrimEnd('/');

            if (!string.IsNullOrEmpty(folderName))
                archive.CreateEntry(folderName + "/");

            var zipEntry = archive.CreateEntry(entry.FileName);

            zipEntry.LastWriteTime = File.GetLastWriteTime(entry.SourceFilePath);

            // FileShare.ReadWrite allows reading log files that another writer still holds open.
            using var sourceFileStream = new FileStream(entry.SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var destinationFileStream = zipEntry.Open();

            sourceFileStream.CopyTo(destinationFileStream);
        }
    }
}
