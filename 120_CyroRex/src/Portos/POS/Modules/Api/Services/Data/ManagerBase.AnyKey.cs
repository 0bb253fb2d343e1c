/*
 * Wraps API calls for one resource type, supplied by derived classes as delegates, with a read
 * cache, cache updates after writes and change events. The three read methods share one async
 * lock. Each looks in the inherited cache by query string or key and calls its delegate only on a
 * miss. It then stores the result and returns a deep clone. The write methods call their delegate
 * without that lock and pass the result to the base class's OnDataChanged or OnDataRemoved, which
 * patch the cache. Create and update results go back to the caller as clones, so caller edits
 * never reach cached instances.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Nito.AsyncEx;
using Prism.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal abstract class ManagerBase<TModel, TKey> : NotificationDataStoreBase<TModel, TKey>
        where TModel : class, CyroRex.Data.IModel<TKey>, IResource, IDeepCloneable<TModel>
    {
        /// <summary>
        /// One lock for all three read methods on this instance, so the cache lookup, the delegate
        /// call on a miss and the store finish before another read checks the cache. Reads of
        /// different keys also wait for each other, and the write methods do not take this lock.
        /// </summary>
        private readonly AsyncLock getResourceLocker;

        public ManagerBase(NotificationDataStoreOptions options, IResourceNotificationClient notificationClient, IAuthManager authManager, IEventAggregator eventAggregator, ILoggerFactory loggerFactory, IModelIdToStringConverter<TKey> modelIdConverter)
            : base(options, notificationClient, authManager, eventAggregator, loggerFactory, modelIdConverter)
        {
            this.getResourceLocker = new AsyncLock();
        }

        /// <summary>
        /// Each delegate below performs the actual data call that one protected method wraps. The
        /// base method only invokes it and handles caching and notification around its result.
        /// </summary>
        protected delegate Task<TModel> CreateAsyncDelegate<TContext>(TContext context, CancellationToken cancellationToken) where TContext : class, CyroRex.Data.IModel<TKey>;

        protected delegate Task<TModel> DeleteByIdAsyncDelegate(TKey key, CancellationToken cancellationToken);

        protected delegate Task<QueryResult<TModel>> GetAllAsyncDelegate<TQuery>(TQuery query, CancellationToken cancellationToken) where TQuery : CyroRex.NData.IQueryOptions<TModel>;

        protected delegate Task<TModel> GetByIdAsyncDelegate(TKey key, CancellationToken cancellationToken);

        protected delegate Task<TModel> GetByIdOrNullAsyncDelegate(TKey key, CancellationToken cancellationToken);

        protected delegate Task<TModel> UpdateOrCreateAsyncDelegate<TContext>(TContext context, CancellationToken cancellationToken) where TContext : class, CyroRex.Data.IModel<TKey>;

        protected async Task<IQueryResult<TModel>> GetAllAsync<TQuery>(TQuery query, GetAllAsyncDelegate<TQuery> getAllDelegate, CancellationToken cancellationToken)
            where TQuery : CyroRex.NData.IQueryOptions<TModel>
        {
            if (getAllDelegate == null)
            {
                throw new ArgumentNullException(nameof(getAllDelegate));
            }

            // Only GetAllAsync checks cancellation before doing any work. The other read methods
            // rely on LockAsync and the delegate to observe the token.
            cancellationToken.ThrowIfCancellationRequested();

            // The query string is the cache key for both the result and its count, so two queries
            // that render to the same string share one cache entry.
            string queryString = query.GetQueryString();
            using (await getResourceLocker.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!Cache.QueryResult.TryGet(queryString, out QueryResult<TModel> queryResult))
                {
                    queryResult = await getAllDelegate.Invoke(query, cancellationToken).ConfigureAwait(false);
                    // Stores the whole result under the query string and each item under its own
                    // id, so a later GetByIdAsync for any of these items is a cache hit.
                    CacheQueryResult(queryString, queryResult);

                    logger.LogDebug("Getting {count} {model} resource(s) from API based on query: {query}", queryResult.Count, typeof(TModel).Name, queryString);
                }
                else
                {
                    logger.LogDebug("Getting {count} {model} resource(s) from CACHE based on query: {query}", queryResult.Count, typeof(TModel).Name, queryString);
                }

                // The cached result stays untouched by whatever the caller does with the returned
                // copy.
                return queryResult.DeepClone();
            }
        }

        protected async Task<TModel> GetByIdAsync(TKey key, GetByIdAsyncDelegate getByIdDelegate, CancellationToken cancellationToken)
        {
            if (getByIdDelegate == null)
            {
                throw new ArgumentNullException(nameof(getByIdDelegate));
            }

            using (await getResourceLocker.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!Cache.Model.TryGet(key, out TModel model))
                {
                    model = await getByIdDelegate.Invoke(key, cancellationToken).ConfigureAwait(false);

                    // A null from the delegate is treated as an error and never cached. Callers
                    // that expect a missing resource should use GetByIdOrNullAsync.
                    if (model == null)
                    {
                        throw new InvalidOperationException("Get by id resulted in null value.");
                    }

                    Cache.Model.Set(model);
                }

                return model.DeepClone();
            }
        }

        protected async Task<TModel> GetByIdOrNullAsync(TKey key, GetByIdOrNullAsyncDelegate getByIdOrNullDelegate, CancellationToken cancellationToken)
        {
            if (getByIdOrNullDelegate == null)
            {
                throw new ArgumentNullException(nameof(getByIdOrNullDelegate));
            }

            using (await getResourceLocker.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!Cache.Model.TryGet(key, out TModel model))
                {
                    model = await getByIdOrNullDelegate.Invoke(key, cancellationToken).ConfigureAwait(false);

                    // A null is not cached, so every later call for the same missing key invokes
                    // the delegate again.
                    if (model != null)
                    {
                        Cache.Model.Set(model);
                    }

                    return model?.DeepClone();
                }

                return model.DeepClone();
            }
        }

        protected async Task<TModel> CreateAsync<TContext>(TContext context, CreateAsyncDelegate<TContext> createDelegate, CancellationToken cancellationToken) where TContext : class, CyroRex.Data.IModel<TKey>
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (createDelegate == null)
            {
                throw new ArgumentNullException(nameof(createDelegate));
            }

            // Runs outside getResourceLocker, so a create can overlap a read that is in progress.
            TModel createdModel = await createDelegate.Invoke(context, cancellationToken).ConfigureAwait(false);

            if (createdModel == null)
            {
                throw new InvalidOperationException("Create resulted in null value.");
            }

            // The clone passed to OnDataChanged becomes the cached instance, and the caller
            // receives a separate clone of it, so changes by the caller do not reach the
            // cache.
            TModel createdModelClone = createdModel.DeepClone();

            OnDataChanged(ResourceChangeAction.Created, createdModelClone);

            return createdModelClone.DeepClone();
        }

        protected async Task<TModel> UpdateOrCreateAsync<TContext>(TContext context, UpdateOrCreateAsyncDelegate<TContext> updateOrCreateDelegate, CancellationToken cancellationToken) where TContext : class, CyroRex.Data.IModel<TKey>
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (updateOrCreateDelegate == null)
            {
                throw new ArgumentNullException(nameof(updateOrCreateDelegate));
            }

            TModel updatedModel = await updateOrCreateDelegate.Invoke(context, cancellationToken).ConfigureAwait(false);

            if (updatedModel == null)
            {
                throw new InvalidOperationException("Create or update resulted in null value.");
            }

            TModel updatedModelClone = updatedModel.DeepClone();

            TKey id = context.GetId();
            // A context with an id is treated as an update and one without as a create. For an int
            // key, id 42 gives Updated and id 0 gives Created. For a reference-type key, null
            // gives Created.
            ResourceChangeAction action = id != null && !id.Equals(default(TKey)) ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            OnDataChanged(action, updatedModelClone);

            return updatedModelClone.DeepClone();
        }

        protected async Task<TModel> DeleteByIdAsync(TKey key, DeleteByIdAsyncDelegate deleteByIdDelegate, CancellationToken cancellationToken)
        {
            if (deleteByIdDelegate == null)
            {
                throw new ArgumentNullException(nameof(deleteByIdDelegate));
            }

            TModel deletedModel = await deleteByIdDelegate.Invoke(key, cancellationToken).ConfigureAwait(false);

            // A returned model goes through a Deleted patch, which removes it from the cache and
            // publishes DataStoreChangedEvent. A null result only drops the key from the cache,
            // and no event is published.
            if (deletedModel != null)
            {
                OnDataChanged(ResourceChangeAction.Deleted, deletedModel);
            }
            else
            {
                OnDataRemoved(key);
            }

            // The delegate's own instance is returned, the same one handed to OnDataChanged, not a
            // clone.
            return deletedModel;
        }
    }
}
