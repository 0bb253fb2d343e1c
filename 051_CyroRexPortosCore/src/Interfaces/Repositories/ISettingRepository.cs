/*
 * Declares an asynchronous string key-value store for settings that raises Changed with a
 * SettingRepositoryChange. SettingRepositoryChangeAction names its two mutations, matching Set and
 * Unset.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Interfaces.Repositories
{
    public enum SettingRepositoryChangeAction
    {
        /// <summary>
        /// Set is 0, so it is the default value of the enum.
        /// </summary>
        Set,
        Unset
    }

    public interface ISettingRepository : IRepository
    {
        event System.Action<SettingRepositoryChange> Changed;

        Task<IDictionary<string, string>> GetAll(CancellationToken cancellationToken);
        
        Task<string> Get(string key, CancellationToken cancellationToken);
        
        Task<long> Count(CancellationToken cancellationToken);

        Task Set(string key, string value, CancellationToken cancellationToken);

        Task Unset(string key, CancellationToken cancellationToken);
    }
}
