/*
 * Asynchronous, string-keyed store of typed values; reads supply a default value, writes add or
 * overwrite, and GetAll returns the entries as a dictionary of objects.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Services
{
    public interface IKeyValueStorageService
    {
        Task<TValue> GetOrAdd<TValue>(string key, TValue defaultValue, CancellationToken cancellationToken);

        Task AddOrUpdate<TValue>(string key, TValue value, CancellationToken cancellationToken);

        Task Remove(string key, CancellationToken cancellationToken);

        Task<IDictionary<string, object>> GetAll(CancellationToken cancellationToken);
    }
}
