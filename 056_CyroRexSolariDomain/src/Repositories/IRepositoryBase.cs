using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Domain.Repositories
{
    /// <summary>
    /// Marks a repository.
    /// </summary>
    public interface IRepository
    {
    }

    /// <summary>
    /// A repository of entities with a key.
    /// </summary>
    public interface IRepository<TEntity, TKey> : IRepository<TEntity>, IBasicRepository<TEntity, TKey>
        where TEntity : class, IEntity<TKey>
    {
    }
}
