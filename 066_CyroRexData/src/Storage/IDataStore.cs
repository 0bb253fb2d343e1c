namespace CyroRex.Data.Storage
{
    /// <summary>
    /// A store of models.
    /// </summary>
    public interface IDataStore
    {
    }

    /// <summary>
    /// A store that tells of its changes.
    /// </summary>
    public interface INotifyDataStore : IDataStore, INotifyDataStoreChanged
    {
    }

    /// <summary>
    /// A store of <typeparamref name="TModel"/> that can be queried.
    /// </summary>
    public interface IQueryableDataStore<TModel> : IDataStore
    {
    }
}
