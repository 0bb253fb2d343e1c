using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Configuration
{
    public static class MetaPath
    {
        public static readonly string KeyDelimiter = ":";

        /// <summary>
        /// Joins the segments with ":" as given. Empty segments are kept, so Combine("a", "") gives
        /// "a:".
        /// </summary>
        public static string Combine(params string[] pathSegments)
        {
            return Combine((IEnumerable<string>)pathSegments);
        }

        public static string Combine(IEnumerable<string> pathSegments)
        {
            return string.Join(KeyDelimiter, pathSegments);
        }


        /// <summary>
        ///     Extracts the last path segment from the path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The last path segment.</returns>
        [return: NotNullIfNotNull("path")]
        public static string? GetSectionKey(string? path)
        {
            // Null and empty strings are returned unchanged.
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            // The delimiter has no letters, so the ignore-case comparison matches exactly as an
            // ordinal one would.
            var lastIndex = path!.LastIndexOf(KeyDelimiter, System.StringComparison.OrdinalIgnoreCase);
            if (lastIndex != -1)
            {
                // Takes the text after the last delimiter, so "a:b:c" gives "c" and "a:" gives "".
                return path.Substring(lastIndex + 1);
            }

            return path;
        }

        /// <summary>
        ///     Extracts the path corresponding to the parent node for a given path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The parent path.</returns>
        public static string? GetParentPath(string? path)
        {
            // Null, empty and single-segment paths have no parent and give null. For example
            // "a:b:c" gives "a:b" and "a" gives null.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            int lastIndex = path!.LastIndexOf(KeyDelimiter, System.StringComparison.OrdinalIgnoreCase);
            if (lastIndex != -1)
            {
                return path.Substring(0, lastIndex);
            }

            return null;
        }
    }
}
