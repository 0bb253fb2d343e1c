#nullable enable
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IEnumerable{TValue}"/> utility class.
/// </summary>
internal static class EnumerableExtensions
{
  #region Static methods

  /// <summary>
  ///   Determines whether all numbers in a sequence occur in consecutive order, starting from
  ///   <paramref name="start"/> or zero (0).
  /// </summary>
  public static bool IsConsecutive(this IEnumerable<int> self, int start = 0)
  {
    // Each element must equal the previous one plus one, starting at start; for example {0, 1, 2}
    // is consecutive but {0, 2} and {1, 2} are not with the default start.
    int current = start;

    foreach (int value in self)
    {
      if (value != current)
      {
        return false;
      }

      ++current;
    }

    // An empty sequence counts as consecutive.
    return true;
  }

  #endregion
}
