/*
 * Flags for BsonRegularExpressionFactory.Search that can be combined, e.g. IgnoreCase |
 * IgnoreDiacritics is 3.
 */
using System;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    [Flags]
    internal enum SearchOptions
    {
        None = 0,
        IgnoreCase = 1,
        IgnoreDiacritics = 1 << 1
    }
}
