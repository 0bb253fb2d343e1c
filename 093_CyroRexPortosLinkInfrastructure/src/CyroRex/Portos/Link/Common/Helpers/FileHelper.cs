using System.IO;

namespace CyroRex.Portos.Link.Common.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// A missing file is not an error; nothing happens then.
        /// </summary>
        public static void DeleteFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
