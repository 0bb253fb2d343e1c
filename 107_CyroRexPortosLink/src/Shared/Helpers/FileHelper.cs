/*
 * Deletes a file at the given path, but only when a file exists there.
 */
using System.IO;

namespace CyroRex.Portos.Link.Shared.Helpers
{
    public sealed class FileHelper
    {
        public static void DeleteFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
