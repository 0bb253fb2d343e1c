/*
 * Writes a byte array to a file in one asynchronous write. File.Create replaces any existing file
 * at that path.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Helpers
{
    class FileHelper
    {
        public static async Task WriteToFileAsync(byte[] data, string filePath, CancellationToken cancellationToken)
        {
            var length = data.Length;

            // The buffer size equals the data length. A null array fails at data.Length before any
            // file is touched.
            using (var fileStream = File.Create(filePath, length))
            {
                await fileStream.WriteAsync(data, 0, length, cancellationToken);
            }
        }
    }
}
