/*
 * Lists the two sort directions, with Ascending first at value zero.
 */
namespace CyroRex.Data.Querying
{
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
