using System.Linq;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    /// <summary>
    /// Repository whose items can also be queried with LINQ.
    /// </summary>
    public interface IQueryableRepository<T> : IRepository, IQueryable<T>
    {
    }
}
