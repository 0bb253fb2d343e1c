/*
 * Splits a path into a directory and an optional wildcard file pattern. FileHelper.FindFiles then
 * uses the result to choose between a pattern search, a directory listing and a single-file
 * lookup.
 */
using System;
using System.IO;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class FileLookupContext
    {
        private readonly static char[] DirectorySeparatorChars = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
        private readonly static char[] WildcardChars = new[] { '*', '?' };

        public FileLookupContext(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            Path = path;
        }

        public FileLookupContext(string path, string searchPattern)
            : this(path)
        {
            SearchPattern = searchPattern;
        }

        public string Path { get; }

        public string SearchPattern { get; }

        public static FileLookupContext Parse(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            // hladám index posledného znaku, ktorý nepatrí časti názvu cesty súboru
            var splitEndIndex = path.LastIndexOfAny(DirectorySeparatorChars);

            // With no separator, the whole string is the name part; for example, "*.db" gives
            // index 0.
            if (splitEndIndex == -1)
            {
                splitEndIndex = 0;
            }

            // hľadáme časti obsahujúce wildcard znaky o trim-ovaním znakov cesty spred a zozadu
            var n = path.Substring(splitEndIndex).Trim(DirectorySeparatorChars);

            if (n.IndexOfAny(WildcardChars) != -1)
            {
                path = path.Substring(0, splitEndIndex);

                // A bare pattern such as "*.db" leaves an empty directory, so the current
                // directory is used instead.
                if (path.Length == 0)
                {
                    path = Directory.GetCurrentDirectory();
                }
            }
            else
            {
                // Without a wildcard the full path is kept, e.g. "logs/a.db" or "logs/", and the
                // empty pattern lets FindFiles test it as a directory or a file.
                n = string.Empty;
            }

            return new FileLookupContext(path, n);
        }
    }
}
