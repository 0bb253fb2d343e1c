/*
 * Builds and splits colon-delimited metadata paths. Other types use KeyDelimiter to test prefixes
 * and Combine to form child keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Metadata;

public static class MetaPath
{
    public static readonly string KeyDelimiter = ":";

    public static string Combine(params string[] pathSegments)
    {
        return Combine(pathSegments as IEnumerable<string>);
    }

    /// <summary>
    /// Empty segments still add delimiters, e.g. "a" and "" give "a:"; null segments count as
    /// empty.
    /// </summary>
    public static string Combine(IEnumerable<string> pathSegments)
    {
        return string.Join(KeyDelimiter, pathSegments);
    }

    /// <summary>
    /// Returns the last segment, e.g. "a:b:c" gives "c". A path without a delimiter comes back
    /// whole, and null or empty come back unchanged.
    /// </summary>
    [return: NotNullIfNotNull("path")]
    public static string? GetSectionKey(string? path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }

        int lastDelimiterIndex = path.LastIndexOf(KeyDelimiter, StringComparison.OrdinalIgnoreCase);

        return lastDelimiterIndex == -1 ? path : path.Substring(lastDelimiterIndex + 1);
    }

    /// <summary>
    /// Returns everything before the last delimiter, e.g. "a:b:c" gives "a:b". A single segment,
    /// null or empty give null.
    /// </summary>
    public static string? GetParentPath(string? path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        int lastDelimiterIndex = path.LastIndexOf(KeyDelimiter, StringComparison.OrdinalIgnoreCase);
        if (lastDelimiterIndex != -1)
        {
            return path.Substring(0, lastDelimiterIndex);
        }

        return null;
    }
}
