using System.Linq;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Data.Querying;

/// <summary>
/// Applies query options (sorting, paging, includes) to a sequence held in memory.
/// </summary>
public static class EnumerableQueryExtensions
{
    /// <summary>
    /// Orders by each sort option in turn, reading the member (a path like "Customer.Name" too)
    /// by reflection. No options keep the order.
    /// </summary>
    public static IEnumerable<T> Sort<T>(this IEnumerable<T> self, ISortOptions sortOptions)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));
        if (sortOptions == null) throw new ArgumentNullException(nameof(sortOptions));

        IOrderedEnumerable<T> ordered = null;

        foreach (var option in sortOptions)
        {
            Func<T, object> key = i => i == null ? null : ReflectionHelper.GetValue(i, option.MemberName, true);

            ordered = ordered == null
                ? option.Order == SortOrder.Descending ? self.OrderByDescending(key) : self.OrderBy(key)
                : option.Order == SortOrder.Descending ? ordered.ThenByDescending(key) : ordered.ThenBy(key);
        }

        return ordered ?? self;
    }

    /// <summary>
    /// Skips and takes as the pagination says; an unset part leaves that step out.
    /// </summary>
    public static IEnumerable<T> Paginate<T>(this IEnumerable<T> self, Pagination pagination)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        if (pagination.Skip.HasValue)
            self = self.Skip((int)pagination.Skip.Value);

        if (pagination.Take.HasValue)
            self = self.Take((int)pagination.Take.Value);

        return self;
    }

    /// <summary>
    /// Calls the include delegate for every model and included member at once, and gives the
    /// sequence back.
    /// </summary>
    public static IEnumerable<T> Include<T>(this IEnumerable<T> self, IIncludeOptions includeOptions, IncludeDelegate<T> include)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));
        if (includeOptions == null) throw new ArgumentNullException(nameof(includeOptions));
        if (include == null) throw new ArgumentNullException(nameof(include));

        var items = self.ToList();
        foreach (var item in items)
        {
            foreach (var option in includeOptions)
            {
                include(item, option.MemberName);
            }
        }

        return items;
    }
}
