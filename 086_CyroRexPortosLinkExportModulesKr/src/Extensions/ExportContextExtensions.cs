/*
 * Writes an export context's bytes to disk, either at a given path or in a new temporary file
 * whose path is returned. Serialisation is left to the context's ToExportBytes. The actual write
 * goes through FileHelper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.KrosOmegaClient.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Helpers;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Extensions
{
    static class ExportContextExtensions
    {
        public static Task WriteToFileAsync(this IExportContext context, string filePath, CancellationToken cancellationToken)
        {
            // Both null and empty paths raise ArgumentNullException, before anything is
            // serialised.
            if (filePath.IsNullOrEmpty()) { throw new ArgumentNullException(nameof(filePath)); }

            var outputBytes = context.ToExportBytes();

            return FileHelper.WriteToFileAsync(outputBytes, filePath, cancellationToken);
        }

        public static async Task<string> WriteToTemporaryFileAsync(this IExportContext context, CancellationToken cancellationToken)
        {
            // GetTempFileName creates an empty file and returns its path. The write below replaces
            // its contents. Deleting the file afterwards is up to the caller.
            var tmpFilePath = System.IO.Path.GetTempFileName();

            await context.WriteToFileAsync(tmpFilePath, cancellationToken);

            return tmpFilePath;
        }
    }
}
