/*
 * Packs every log file matching the configured plain and structured log paths into one zip in a
 * temporary file and returns that file's path. Structured logs are placed under a Structured
 * folder inside the archive, and plain logs sit at its root.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Logging;

public class LoggingServiceOptions
{
    public string LogsPath { get; set; }

    public string StructuredLogsPath { get; set; }
}

public sealed class LoggingService
    : ILoggingService
{

    private readonly IOptions<LoggingServiceOptions> _options;

    public LoggingService(IOptions<LoggingServiceOptions> options)
    {
        Guard.IsNotNull(options);

        _options = options;
    }

    public string CreateLogsArchive()
    {
        var options = _options.Value;

        var structuredEntries = SearchLogFiles(options.StructuredLogsPath)
            .Select(file => ZipEntry.From(file, "Structured"))
            .ToArray();

        var logEntries = SearchLogFiles(options.LogsPath)
            .Select(file => ZipEntry.From(file))
            .ToArray();

        var entries = structuredEntries.Concat(logEntries).ToArray();

        // GetTempFileName creates an empty file that ZipFileHelper.Create then overwrites; nothing
        // here deletes it afterwards.
        var tmpPath = Path.GetTempFileName();

        ZipFileHelper.Create(tmpPath, entries);

        return tmpPath;
    }

    /// <summary>
    /// Builds a wildcard from the configured path. For example, Logs/log-.txt searches Logs for
    /// log-*.txt, matching files with text inserted before the extension. Without an extension, the
    /// name just gets a trailing *. A missing directory yields no files, and no directory part
    /// means the current directory.
    /// </summary>
    private static string[] SearchLogFiles(string logPath)
    {
        var directoryName = Path.GetDirectoryName(logPath);
        var directoryPath = string.IsNullOrEmpty(directoryName) ? "." : directoryName;

        if (!Directory.Exists(directoryPath))
            return Array.Empty<string>();

        var searchPattern = "*";

        var fileName = Path.GetFileName(logPath);

        if (Path.HasExtension(fileName))
        {
            var fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);

            var fileExtension = Path.GetExtension(fileName);

            searchPattern = $"{fileNameWithoutExt}*{fileExtension}";
        }
        else
        {
            searchPattern = $"{fileName}*";
        }

        return Directory.GetFiles(directoryPath, searchPattern);
    }
}
