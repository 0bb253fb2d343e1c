namespace System;

/// <summary>
/// Despite the class name, this extends any sequence; the index is zero-based and counts items
/// until the first match, and the sequence is enumerated once and only until that match.
/// </summary>
public static class WellaLioApiApplicationContractsStringExtensions
{
    /// <summary>
    /// Find index of the first item matching the condition. Returns -1 if no match found.
    /// </summary>
    public static int FirstIndexWhere<T>(this IEnumerable<T> list, Predicate<T> predicate)
    {
        if (list is null)
        {
            throw new ArgumentNullException(nameof(list));
        }

        if (predicate is null)
        {
            throw new ArgumentNullException(nameof(predicate));
        }

        var i = 0;
        foreach (var item in list)
        {
            if (predicate(item))
            {
                return i;
            }

            i++;
        }

        return -1;
    }
}
