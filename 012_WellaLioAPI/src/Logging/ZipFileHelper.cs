/*
 * Describes files to add to a zip archive and writes them into a new archive file. ZipEntry pairs
 * a source path on disk with the name the file gets inside the archive, optionally under a folder.
 * ZipFileHelper.Create copies each source file into its named entry, and adds a folder entry first
 * when the name has a directory part.
 */
using System.IO;
using System.IO.Compression;
using CommunityToolkit.Diagnostics;
using WellaLio.API.Helpers;

namespace WellaLio.API.Logging
{
    internal sealed class ZipEntry
    {
        public ZipEntry(string sourceFilePath, string fileName = null, CompressionLevel? compressionLevel = null)
        {
            Guard.IsNotNullOrEmpty(sourceFilePath, nameof(sourceFilePath));

            SourceFilePath = sourceFilePath;
            FileName = fileName ?? Path.GetFileName(sourceFilePath);
            CompressionLevel = compressionLevel;
        }

        public string SourceFilePath { get; }

        public string FileName { get; }

        public CompressionLevel? CompressionLevel { get; }

        public static implicit operator ZipEntry(string filePath) => new ZipEntry(filePath);

        public static ZipEntry From(string sourceFilePath, string directoryPath = null, string fileName = null, CompressionLevel? compressionLevel = null)
        {
            // Example: From("logs/a.log", "Structured") gives the archive name Structured and
            // a.log joined by the platform separator; with no directory the name is just a.log.
            fileName ??= Path.GetFileName(sourceFilePath);
            fileName = Path.Combine(directoryPath ?? string.Empty, fileName);
            return new ZipEntry(sourceFilePath, fileName, compressionLevel);
        }
    }

    internal static class ZipFileHelper
    {
        public static void Create(string archiveFileName, params ZipEntry[] entries)
        {
            using (var fileStream = new FileStream(archiveFileName, FileMode.Create))
            {
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
                {
                    foreach (var entry in entries)
                    {
                        string? directoryPath = Path.GetDirectoryName(entry.FileName)?.TrimEnd('/');
                        if (!string.IsNullOrEmpty(directoryPath))
                            archive.CreateEntry(directoryPath + '/');

                        var createdEntry = archive.CreateEntry(entry.FileName);
                        // Gives the archive entry the source file's timestamp.
                        createdEntry.LastWriteTime = File.GetLastWriteTime(entry.SourceFilePath);
                        // FileShare.ReadWrite lets a file that is still open for writing, such as
                        // an active log, be read while it is copied.
                        using var fileToCompressStream = new FileStream(entry.SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        using var zipStream = createdEntry.Open();
                        fileToCompressStream.CopyTo(zipStream);
                    }
                }
            }
        }
    }
}
