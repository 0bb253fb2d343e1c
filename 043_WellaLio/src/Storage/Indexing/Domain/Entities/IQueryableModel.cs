namespace WellaLio.Storage.Indexing.Domain.Entities
{
    /// <summary>
    /// Marks an entity of the index database that queries read; the I…QueryableModel interfaces
    /// name the columns a query can filter on.
    /// </summary>
    interface IQueryableModel
    {
    }
}
