namespace CyroRex.Data
{
    /// <summary>
    /// A data model with an identity.
    /// </summary>
    public interface IModel
    {
        object GetId();
    }

    /// <summary>
    /// A data model with an identity of type <typeparamref name="TKey"/>.
    /// </summary>
    public interface IModel<TKey> : IModel
    {
        new TKey GetId();
    }
}
