/*
 * Provides a string-keyed store of arbitrary objects on top of a MongoDB collection of KeyValue
 * records. Each public method hands off to one of the inherited repository helpers, and the key is
 * passed wherever those helpers expect an id. Get is the single read path: GetOrDefault adds a
 * type check on top of it, and GetAll loads every record into a dictionary.
 */
using MongoDB.Driver;
using CyroRex.Data.MongoDB;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Data.MongoDB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    public abstract class KeyValueStorageBaseRepository : MongoRepositoryBase<KeyValue>, IKeyValueStorageRepository
    {
        #region Fields

        /// <summary>
        /// Every repository derived from this class shares one mapping provider, which is created
        /// the first time any constructor reads Value.
        /// </summary>
        private static readonly Lazy<KeyValueMappingProvider> _lazyMappingProvider = new(() => new KeyValueMappingProvider());

        #endregion

        #region Public Constructors

        public KeyValueStorageBaseRepository(string connectionString, string collectionName)
            : base(connectionString, collectionName, _lazyMappingProvider.Value)
        {
        }

        #endregion

        #region Public Methods

        public Task<long> Count(CancellationToken cancellationToken)
        {
            return CountInternalAsync(cancellationToken);
        }

        public async Task<object> Get(string key, CancellationToken cancellationToken)
        {
            var keyValue = await FindByIdInternalAsync(key, cancellationToken);

            // This is null when no record has the key and also when the stored value itself is
            // null.
            return keyValue?.Value;
        }

        public async Task<T> GetOrDefault<T>(string key, CancellationToken cancellationToken)
        {
            // Cancellation is checked here before Get starts its lookup.
            cancellationToken.ThrowIfCancellationRequested();

            var value = await Get(key, cancellationToken);

            // The stored value is returned only when its runtime type is T. For example, a boxed
            // long 5 read as int gives 0, because a boxed long is not an int.
            return ((value is not null) && (value is T typedValue)) ? typedValue : default(T);
        }

        public Task Set(string key, object value, CancellationToken cancellationToken)
        {
            // A new record wrapping the key and value is built on each call and passed to the save
            // helper.
            var keyValue = new KeyValue(key, value);

            return SaveInternalAsync(keyValue, cancellationToken);
        }

        public Task Unset(string key, CancellationToken cancellationToken)
        {
            return DeleteByIdInternalAsync(key, cancellationToken);
        }

        public async Task<IDictionary<string, object>> GetAll(CancellationToken cancellationToken)
        {
            var keyValueList = await FindAllInternalAsync(cancellationToken);

            // ToDictionary throws if a key is null or if two records have the same key.
            return keyValueList.ToDictionary(m => m.Key, m => m.Value);
        }

        #endregion
    }
}
