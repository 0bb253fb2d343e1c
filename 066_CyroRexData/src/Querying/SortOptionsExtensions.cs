namespace CyroRex.Data.Querying;

/// <summary>
/// Sorts by a member in one order, replacing any sort option of that member.
/// </summary>
public static class SortOptionsExtensions
{
    public static void SortAscending(this ISortOptions self, string memberName) => self.Sort(memberName, SortOrder.Ascending);

    public static void SortDescending(this ISortOptions self, string memberName) => self.Sort(memberName, SortOrder.Descending);

    public static void SortDescending<TModel>(this ISortOptions self, string memberName) => self.Sort<TModel>(memberName, SortOrder.Descending);

    /// <summary>
    /// Sorts by a member of the options' own model type.
    /// </summary>
    private static void Sort(this ISortOptions self, string memberName, SortOrder order)
    {
        if (self == null) throw new ArgumentNullException(nameof(self));

        self.Reset(memberName);
        self.Add(new SortOption(self.ModelType, memberName, order));
    }
}
