/*
 * Turns a repository's DataStoreChanged events into IChangeToken signals. Watch returns one
 * ResourceChangeToken per filter delegate and reuses an existing token when an equal delegate was
 * registered before. Each event is split into ResourceChangeInfo items, and any token whose filter
 * accepts an item gets OnChange. The handler is attached in the constructor and detached by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Primitives;
using CyroRex.Data.Storage;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.Portos.API.Services
{
    public class RepositoryWatcher : IDisposable
    {
        private readonly IRepository repository;
        private readonly IList<ResourceChangeToken> changeTokens;

        public RepositoryWatcher(IRepository repository)
        {
            if (repository is null) throw new ArgumentNullException(nameof(repository));
            
            this.repository = repository;
            changeTokens = new List<ResourceChangeToken>();
            // Events start arriving as soon as the watcher exists. Until some token is registered,
            // no filter matches them.
            repository.DataStoreChanged += Repository_DataStoreChanged;
        }

        #region Public Members

        public IChangeToken Watch(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            return GetOrAddChangeToken(resourceFilter);
        }

        #endregion

        #region Private Members

        private ResourceChangeToken GetOrAddChangeToken(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            // The lock covers both the lookup and the insert, so concurrent Watch calls with the
            // same filter get one token. FindToken takes the same lock again, which Monitor allows
            // on the same thread.
            lock(changeTokens)
            {
                var token = FindToken(resourceFilter);

                if(token is null)
                {
                    token = new ResourceChangeToken(resourceFilter);
                    changeTokens.Add(token);
                }

                return token;
            }    
        }

        private ResourceChangeToken FindToken(Func<ResourceChangeInfo, bool> resourceFilter)
        {
            lock(changeTokens)
            {
                return changeTokens.FirstOrDefault(i => i.Filter == resourceFilter);
            }
        }

        private List<ResourceChangeToken> FindTokens(ResourceChangeInfo change)
        {
            lock(changeTokens)
            {
                // Every token whose filter accepts the change is signalled.
                return changeTokens.Where(i => i.Filter(change)).ToList();
            }
        }

        #endregion

        #region Event Handlers

        private void Repository_DataStoreChanged(object sender, DataStoreChangedEventArgs e)
        {
            if (e.Action == DataStoreChangeAction.BulkUpdate)
            {
                // A bulk update carries no per-resource data, so a single change with a null
                // resource and identifier is offered to every filter.
                var changeInfo = new ResourceChangeInfo(e.Action, e.ResourceType, null, null);
                // FindTokens copies the matching tokens into a list under the lock, so OnChange
                // runs after the lock has been released.
                foreach (var changeToken in FindTokens(changeInfo))
                    changeToken.OnChange(changeInfo);
            }
            else
            {
                for (var i = 0; i < e.ResourceIdentifiers.Length; ++i)
                {
                    // Creates one change per identifier, paired with the resource at the same
                    // index, or with null when the event carries no resources. For example, three
                    // identifiers give three separate filter passes.
                    var changeInfo = new ResourceChangeInfo(e.Action, e.ResourceType, e.Resources?[i], e.ResourceIdentifiers?[i]);
                    foreach (var changeToken in FindTokens(changeInfo))
                        changeToken.OnChange(changeInfo);
                }
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            repository.DataStoreChanged -= Repository_DataStoreChanged;
        }

        #endregion
    }
}
