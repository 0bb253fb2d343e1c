/*
 * Declares an asynchronous store of object values under string keys. It derives directly from
 * IRepository, so it carries the DataStoreChanged event but has no query or filter overloads.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IKeyValueStorageRepository : IRepository
    {
        Task<IDictionary<string, object>> GetAll(CancellationToken cancellationToken);
        Task<object> Get(string key, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        /// <summary>
        /// Set and Unset return a plain Task, so a write gives the caller nothing back.
        /// </summary>
        Task Set(string key, object value, CancellationToken cancellationToken);
        Task Unset(string key, CancellationToken cancellationToken);
    }
}
