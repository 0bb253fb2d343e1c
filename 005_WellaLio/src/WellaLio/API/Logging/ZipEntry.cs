/*
 * Describes one file to put into a zip: its source path on disk, its entry name inside the archive
 * (defaulting to the source's file name), and an optional compression level.
 */
using System.IO.Compression;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Logging;

internal sealed class ZipEntry
{
    public ZipEntry(string sourceFilePath, string? fileName = null, CompressionLevel? compressionLevel = null)
    {
        Guard.IsNotNullOrEmpty(sourceFilePath);

        this.SourceFilePath = sourceFilePath;
        this.FileName = fileName ?? Path.GetFileName(sourceFilePath);
        this.CompressionLevel = compressionLevel;
    }

    public string SourceFilePath { get; }

    public string FileName { get; }

    public CompressionLevel? CompressionLevel { get; }

    public static implicit operator ZipEntry(string filePath)
    {
        return new ZipEntry(filePath);
    }

    /// <summary>
    /// Prefixes the entry name with directoryPath via Path.Combine; for example, a source log-1.txt
    /// with Structured gives Structured joined to log-1.txt.
    /// </summary>
    public static ZipEntry From(string sourceFilePath, string? directoryPath = null, string? fileName = null, CompressionLevel? compressionLevel = null)
    {
        fileName ??= Path.GetFileName(sourceFilePath);
        fileName = Path.Combine(directoryPath ?? string.Empty, fileName);

        return new ZipEntry(sourceFilePath, fileName, compressionLevel);
    }
}
