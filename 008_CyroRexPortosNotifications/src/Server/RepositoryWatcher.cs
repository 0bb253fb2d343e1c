#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Primitives;
using CyroRex.Data.Storage;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Subscribes to the repository's DataStoreChanged event on construction and unsubscribes in
    /// Dispose; each distinct filter delegate gets one shared change token.
    /// </summary>
    internal class RepositoryWatcher : IDisposable
    {
        private readonly IRepository repository;
        private readonly IList<ResourceChangeToken> changeTokens;

        /// <summary>
        /// Initializes an instance of <see cref="RepositoryWatcher"/>
        /// </summary>
        /// <param name="repository">The observed repository.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="repository"/> is null.</exception>
        public RepositoryWatcher(IRepository repository)
        {
            // The null check comes before the event subscription below, so a null repository fails
            // here rather than with a NullReferenceException.
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));

            changeTokens = new List<ResourceChangeToken>();
            repository.DataStoreChanged += Repository_DataStoreChanged;
        }

        /// <summary>
        /// Watch a change to a repository.
        /// </summary>
        /// <param name="resourceFilter">The resource filter.</param>
        /// <returns>Returns a <see cref="IChangeToken"/> instance to track changes (multiple) to the repository.</returns>
        public IChangeToken Watch(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            return GetOrAddChangeToken(resourceFilter);
        }

        #region Internal methods

        /// <summary>
        /// Gets or creates a <see cref="ResourceChangeToken"/> instance which is registered to watch repository
        /// changes.
        /// </summary>
        /// <param name="resourceFilter">The resource filter.</param>
        /// <returns>Returns or creates a <see cref="IChangeToken"/> instance to track changes (multiple) to the
        /// repository.</returns>
        private ResourceChangeToken GetOrAddChangeToken(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            // The find and the add happen under one lock, so two callers with the same filter
            // cannot both create a token.
            lock (this.changeTokens)
            {
                ResourceChangeToken token = this.FindToken(resourceFilter);

                // create token
                if (token == null)
                {
                    token = new ResourceChangeToken(resourceFilter);
                    this.changeTokens.Add(token);
                }

                return token;
            }
        }

        /// <summary>
        /// Matching uses delegate equality, so only a delegate equal to the stored one reuses a
        /// token. A new lambda with the same body gets a token of its own.
        /// </summary>
        private ResourceChangeToken FindToken(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            lock (this.changeTokens)
            {
                return this.changeTokens.FirstOrDefault(i => i.Filter == resourceFilter);
            }
        }

        /// <summary>
        /// Returns every token whose filter accepts the change.
        /// </summary>
        private List<ResourceChangeToken> FindTokens(ResourceChangeInfo change)
        {
            lock (this.changeTokens)
            {
                // Filters run while the token list is locked, so a filter that calls Watch on
                // another thread can deadlock. A filter that throws propagates out of the event
                // handler.
                return this.changeTokens.Where(i => i.Filter(change)).ToList();
            }
        }

        #endregion

        /// <summary>
        /// Event handler for data store changes (repository).
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The event arguments.</param>
        private void Repository_DataStoreChanged(object sender, DataStoreChangedEventArgs e)
        {
            DataStoreChangeAction action = e.Action;
            Type resourceType = e.ResourceType;
            
            // InitializeDataStore carries no per-resource arrays, so one change is raised with
            // null resource and id.
            if(action == DataStoreChangeAction.InitializeDataStore)
            {
                // for this special action, resource and resourceId are null
                var change = new ResourceChangeInfo(action, resourceType, null, null);
                foreach (var token in this.FindTokens(change))
                    token.OnChange(change);
                return;
            }


            object[] resources = e.Resources;
            object[] resourceIdentifiers = e.ResourceIdentifiers;

            // The loop is driven by the identifier array. If it is null, the comparison with a
            // null length is false and no change is raised. Resources must be null or at least as
            // long as the identifiers, or indexing throws.
            for (int i = 0; i < resourceIdentifiers?.Length; i++)
            {
                var change = new ResourceChangeInfo(action, resourceType, resources?[i], resourceIdentifiers?[i]);
                foreach (var token in this.FindTokens(change))
                    token.OnChange(change);
            }
        }
        
        public void Dispose()
        {
            this.repository.DataStoreChanged -= Repository_DataStoreChanged;
        }
    }
}
