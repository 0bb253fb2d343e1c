/*
 * Exposes a key-value store through IKeyValueStorageRepository and adds get-or-add behaviour on
 * top of the repository's get, set, unset and get-all calls.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.Portos.API.Services
{
    public class KeyValueStorageService : Dictionary<string, object>, IKeyValueStorageService
    {
        private readonly IKeyValueStorageRepository repository;

        public KeyValueStorageService(IKeyValueStorageRepository repository)
        {
            this.repository = repository;
        }

        public async Task<TValue> GetOrAdd<TValue>(string key, TValue defaultValue, CancellationToken cancellationToken)
        {
            // A null from the repository counts as a missing key. Any other value is cast to
            // TValue, which throws InvalidCastException when the stored value has another type.
            var val = await repository.Get(key, cancellationToken);

            if (val != null)
            {
                return (TValue)val;
            }

            // The default is stored before it is returned, so later reads find the stored value
            // rather than falling back to the default again.
            await repository.Set(key, defaultValue, cancellationToken); 

            return defaultValue;
        }

        public Task AddOrUpdate<TValue>(string key, TValue value, CancellationToken cancellationToken)
        {
            return repository.Set(key, value, cancellationToken);
        }

        public Task Remove(string key, CancellationToken cancellationToken)
        {
            return repository.Unset(key, cancellationToken);
        }

        public Task<IDictionary<string, object>> GetAll(CancellationToken cancellationToken)
        {
            return repository.GetAll(cancellationToken);
        }
    }
}
