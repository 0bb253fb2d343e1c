/*
 * Keeps a per-resource cache in step with local writes and pushed change notifications, and
 * republishes each change as a DataStoreChangedEvent through Prism's event aggregator. The
 * constructor builds a memory cache wrapped in a managed cache and subscribes to notifications for
 * ResourceName. It also listens for connection changes, clearing the cache on each one and setting
 * Enabled to whether the client is connected. Local writes go through OnDataChanged, which patches
 * the cache and always publishes. Notifications are turned into a patch and published only if the
 * cache actually changed. DisposeManaged detaches the handler and ends the subscription.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Collections.Extensions;
using CyroRex.Common;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Notifications;
using CyroRex.Portos.Notifications.Client;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Events;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;

using static CyroRex.Portos.POS.Modules.Api.Services.Data.Extensions.ResourceChangedNotificationPayloadExtensions;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    /// <summary>Notification data store uses the API and incoming notifications to keep store by using its own cache.</summary>
    /// <typeparam name="TModel">Type of the resource data store holds.</typeparam>
    internal abstract class NotificationDataStoreBase<TModel, TKey> : Disposable
         where TModel : class, IModel, CyroRex.Data.IModel<TKey>, IResource
    {
        protected readonly IAuthManager authManager;
        protected readonly ILogger logger;
        private readonly IEventAggregator eventAggregator;
        private readonly IDisposable resourceChangedSubscription;
        /// <summary>
        /// A synchronous lock taken only in ApplyPatchToCache. It serializes patches from local
        /// writes and from notification callbacks, and it is separate from the async lock used by
        /// ManagerBase's read methods.
        /// </summary>
        private readonly object cacheAccessLock = new();

        public NotificationDataStoreBase(NotificationDataStoreOptions options, IResourceNotificationClient notificationClient, IAuthManager authManager, IEventAggregator eventAggregator, ILoggerFactory loggerFactory, IModelIdToStringConverter<TKey> modelIdConverter)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            this.ResourceName = options.ResourceName;
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this.logger = loggerFactory.CreateLogger<NotificationDataStoreBase<TModel, TKey>>();
            this.authManager = authManager ?? throw new ArgumentNullException(nameof(authManager));
            this.NotificationClient = notificationClient ?? throw new ArgumentNullException(nameof(notificationClient));
            this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));

            MemoryDataStoreCache<TKey, TModel> cache = new(options.Caching, modelIdConverter);
            this.Cache = new ManagedDataStoreCache<TKey, TModel>(cache);

            // The handler is attached before subscribing, so a connection change during setup
            // still resets the cache.
            this.NotificationClient.ConnectionStateChanged += this.OnNotificationClientConnectionStateChanged;

            ResourceChangedNotificationEventSubscriptionRequest requestOptions = new ResourceChangedNotificationEventSubscriptionRequestBuilder()
                .AddResource(this.ResourceName)
                .Build();
            this.resourceChangedSubscription = this.NotificationClient.Subscribe<TModel>(requestOptions, this.OnNotificationReceived);

            // Applies the current connection state once, so a store created while disconnected
            // starts with its cache disabled instead of waiting for the first
            // ConnectionStateChanged.
            this.OnNotificationClientIsConnectedChanged(notificationClient.IsConnected);
        }

        protected string ResourceName { get; }

        /// <summary>Gets cache of this notification data store.</summary>
        /// <value>Cache of the data store.</value>
        protected virtual IManagedDataStoreCache<TKey, TModel> Cache { get; }

        protected IResourceNotificationClient NotificationClient { get; }

        protected void CacheQueryResult(string queryString, QueryResult<TModel> queryResult)
        {
            if (queryResult == null)
            {
                throw new ArgumentNullException(nameof(queryResult));
            }

            // The count is derived from this same result and stored under the same query string. A
            // later count query for this string is then answered without a separate call.
            Cache.QueryResult.Set(queryString, queryResult);

            for (int i = 0; i < queryResult.Items.Count; i++)
            {
                TModel item = queryResult.Items[i];
                Cache.Model.Set(item);
            }

            Cache.QueryCountResult.Set(queryString, QueryCountResult.Create(queryResult));
        }

        /// <summary>Removes all models with specified keys from the cache.</summary>
        /// <param name="keys">Collection of keys of models to remove from the cache.</param>
        /// <returns><c>true</c> if cache was modified due to this operation; otherwise <c>false</c>.</returns>
        private bool RemoveModelsFromCache(IReadOnlyCollection<TKey> keys)
        {
            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }

            // An empty key set returns false at once, so the query counts below are left
            // untouched.
            if (keys.Count == 0) // collection is empty, nothing to remove
            {
                return false;
            }

            IManagedDataStoreCache<TKey, TModel> cache = Cache;
            bool modified = false;
            foreach (TKey key in keys)
            {
                // Removes every cached query result that contains this model, as well as the model
                // itself. The result is true if either removal did anything.
                modified |= cache.QueryResult.RemoveResultsWithModelId(key) > 0;
                modified |= cache.Model.TryRemove(key, out _);
            }

            if (modified)
            {
                // Removing models can make any cached count wrong, and counts are not tracked per
                // model, so all of them are dropped.
                cache.QueryCountResult.Clear();
            }

            return modified;
        }

        private void ClearCache()
        {
            Cache.ClearAll();
        }
        
        /// <summary>Notifies that one or more (cached) resources were changed (deleted).</summary>
        /// <param name="keys">Collection of keys of changed (deleted) resources.</param>
        protected void OnDataRemoved(params TKey[] keys)
        {
            RemoveModelsFromCache(keys);
        }

        /// <summary>Notifies that one or more (cached) resources were changed (created or updated).</summary>
        /// <param name="models">Collection of created or updated resources.</param>
        protected void OnDataChanged(ResourceChangeAction action, params TModel[] models)
        {
            CollectionPatch<TModel> collectionPatch = CreateCollectionPatch(action, models);
            OnDataChanged(collectionPatch);
        }

        protected void OnDataChanged(CollectionPatch<TModel> collectionPatch)
        {
            ApplyPatchToCache(collectionPatch);
            // The sender is the current user, so RaiseDataStoreChangedEvent compares the local
            // device name with itself and marks the change as local.
            UserIdentity senderUser = authManager.User.Identity.ToUserIdentity();
            RaiseDataStoreChangedEvent(collectionPatch, senderUser);
        }

        private void RaiseDataStoreChangedEvent(CollectionPatch<TModel> collectionPatch, UserIdentity sender)
        {
            // For notifications, a change made from this device comes back with the same device
            // name and is also reported as local.
            bool isLocalSender = authManager.User.Identity.DeviceName == sender.DeviceName;
            DataStoreChangedEventArgs<TModel> args = new(collectionPatch, sender, isLocalSender);
            eventAggregator.GetEvent<DataStoreChangedEvent<TModel>>().Publish(args);
        }

        private static CollectionPatch<TModel> CreateCollectionPatch(ResourceChangeAction action, params TModel[] models)
        {
            if (models == null)
            {
                throw new ArgumentNullException(nameof(models));
            }

            // An empty array throws, so OnDataChanged always needs at least one model. An action
            // outside the three handled values throws NotImplementedException.
            if (models.Length == 0)
            {
                throw new InvalidOperationException("Non-empty collection of changed models expected.");
            }

            // Each action fills exactly one of the patch's three lists and leaves the other two
            // null, which ApplyPatchToCache skips.
            return action switch
            {
                ResourceChangeAction.Created => new CollectionPatch<TModel>(models, null, null),
                ResourceChangeAction.Updated => new CollectionPatch<TModel>(null, models, null),
                ResourceChangeAction.Deleted => new CollectionPatch<TModel>(null, null, models),
                _ => throw new NotImplementedException()
            };
        }

        /// <summary>Applies removed, updated and added resources of the patch to the cache.</summary>
        /// <param name="collectionPatch">Patch with changed resources.</param>
        /// <returns><c>true</c> if cache was modified due to this operation; otherwise <c>false</c>.</returns>
        protected virtual bool ApplyPatchToCache(CollectionPatch<TModel> collectionPatch)
        {
            if (collectionPatch == null)
            {
                throw new ArgumentNullException(nameof(collectionPatch));
            }

            lock (cacheAccessLock)
            {
                bool modified = false;

                // Removals are applied first, then updates, then additions. Removed models are
                // matched by the id taken from each model.
                if (collectionPatch.Removed is not null && collectionPatch.Removed.Count > 0)
                {
                    IReadOnlyCollection<TKey> keys = collectionPatch.Removed.Select(i => i.GetId()).ToReadOnlyCollection();
                    modified |= RemoveModelsFromCache(keys);
                }

                if (collectionPatch.Updated is not null && collectionPatch.Updated.Count > 0)
                {
                    modified |= SetModelsToCache(collectionPatch.Updated) > 0;
                }

                if (collectionPatch.Added is not null && collectionPatch.Added.Count > 0)
                {
                    modified |= SetModelsToCache(collectionPatch.Added) > 0;
                }

                if (modified)
                {
                    Cache.QueryResult.Clear(); // specific query results could be better, but it's all or nothing, since sorting/filtering/pagination... as simplification clear all items
                    Cache.QueryCountResult.Clear();
                }

                return modified;
            }
        }

        private int SetModelsToCache(IEnumerable<TModel> models)
        {
            if (models == null)
            {
                throw new ArgumentNullException(nameof(models));
            }

            // Count with a predicate enumerates every model, so Set runs for all of them. The
            // result is how many Set calls returned true: for three models where two report true,
            // it returns 2.
            return models.Count(m => Cache.Model.Set(m));
        }

        private void OnNotificationReceived(ResourceChangedNotification<TModel> e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            ResourceChangedNotificationPayload<TModel> payload = e.Payload;
            logger.LogDebug("Notification event received for {resourceName} resource. Action: {resourceAction}; user: {userName}@{deviceName}; resources: {resources}",
                payload.ResourceName,
                payload.ResourceAction,
                payload.User.UserName,
                payload.User.DeviceName,
                payload.ResourceInfo != null ? string.Join(", ", payload.ResourceInfo.Select(i => $"{i.Id} @ v{i.Version}")) : "(none)");

            // Payload-to-patch conversion happens in the statically imported extension, and the
            // result goes through the same cache path as local writes.
            CollectionPatch<TModel> collectionPatch = payload.ToCollectionPatch();
            bool isChanged = ApplyPatchToCache(collectionPatch);

            // A notification that changes nothing in the cache raises no event, unlike local
            // writes, which publish regardless of the result of ApplyPatchToCache.
            if (isChanged)
            {
                RaiseDataStoreChangedEvent(collectionPatch, payload.User);
            }
        }

        private void OnNotificationClientConnectionStateChanged(object? sender, ConnectionState connectionState)
        {
            // Any state other than Connected counts as disconnected and disables the cache.
            this.OnNotificationClientIsConnectedChanged(connectionState == ConnectionState.Connected);
        }

        private void OnNotificationClientIsConnectedChanged(bool isConnected)
        {
            // The cache is cleared before Enabled is set, so entries gathered before a disconnect
            // or reconnect never outlive the change. Notifications missed while disconnected
            // therefore cannot leave stale data behind.
            ClearCache();
            Cache.Enabled = isConnected;
        }

        protected override void DisposeManaged()
        {
            // Base cleanup runs first, then the connection handler and the resource subscription
            // created in the constructor are released.
            base.DisposeManaged();

            this.NotificationClient.ConnectionStateChanged -= this.OnNotificationClientConnectionStateChanged;
            this.resourceChangedSubscription.Dispose();
        }
    }
}
