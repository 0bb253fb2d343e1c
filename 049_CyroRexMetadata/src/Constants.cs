/*
 * Shares one ordinal, case-sensitive comparer for matching metadata keys in dictionaries and
 * serialization lookups.
 */
#nullable enable
using System;

namespace CyroRex.Metadata;

internal static class Constants
{
  public static readonly StringComparer DefaultMetaKeyComparer = StringComparer.Ordinal;
}
