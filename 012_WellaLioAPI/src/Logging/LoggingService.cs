/*
 * Gathers log files from two configured locations into one zip archive written to a temporary
 * file, and returns that file's path to the caller. Files found under the structured logs path go
 * into a Structured folder inside the archive, and the others sit at the archive root. Each
 * location may name a directory or a file name template, which SearchLogFiles turns into a
 * directory and a wildcard pattern.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using WellaLio.API.Helpers;

namespace WellaLio.API.Logging
{
    internal sealed class LoggingService : ILoggingService
    {
        private readonly PathResolver _pathResolver;

        internal LoggingService(PathResolver pathResolver)
        {
            _pathResolver = pathResolver;
        }

        public string CreateLogsArchive()
        {
            var structuredEntries = SearchLogFiles(_pathResolver.StructuredLogsPath)
                .Select((file) => ZipEntry.From(file, directoryPath: "Structured"))
                .ToArray();

            var entries = SearchLogFiles(_pathResolver.LogsPath)
                .Select((file) => ZipEntry.From(file))
                .ToArray();

            var allEntries = structuredEntries.Concat(entries).ToArray();

            // GetTempFileName creates an empty file, which ZipFileHelper.Create overwrites through
            // FileMode.Create; deleting it afterwards is left to the caller.
            var archiveFileName = Path.GetTempFileName();
            ZipFileHelper.Create(archiveFileName, allEntries);

            return archiveFileName;
        }

        private static string[] SearchLogFiles(string logPath)
        {
            string path;
            string searchPattern = "*";
            if (Directory.Exists(logPath))
            {
                path = logPath;
            }
            else
            {
                string directoryName = Path.GetDirectoryName(logPath);
                path = string.IsNullOrEmpty(directoryName) ? "." : directoryName;
                string fileName = Path.GetFileName(logPath);

                if (Path.HasExtension(fileName))
                {
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                    string extension = Path.GetExtension(fileName);
                    // Example: logs/app.log is searched as pattern app*.log in logs, which also
                    // matches files with a suffix inserted before the extension.
                    searchPattern = fileNameWithoutExtension + "*" + extension;
                }
                else
                {
                    searchPattern = fileName + "*";
                }
            }

            var files = Directory.GetFiles(path, searchPattern);

            return files;
        }
    }
}
