/*
 * Adds typed filters on top of RepositoryWatcher. The caller's predicate over
 * ResourceChangeInfo<TModel> is wrapped in an object whose Filter method accepts the untyped
 * ResourceChangeInfo the base works with. Filter converts each change through
 * ResourceChangeInfo<TModel>.Create and then runs the predicate. Watch returns the base's change
 * token for that wrapper's Filter method.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Primitives;
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.Portos.API.Services
{
    internal class ModelQueryableRepositoryWatcher<TModel> : RepositoryWatcher where TModel : IModel<string>
    {
        /// <summary>
        /// Wrappers are only ever added here, never removed, so each distinct predicate passed to
        /// Watch stays referenced by this watcher.
        /// </summary>
        private readonly ConcurrentDictionary<Func<ResourceChangeInfo<TModel>, bool>, ResourceChangeInfoFilterWrapper> filterWrappers =
            new ConcurrentDictionary<Func<ResourceChangeInfo<TModel>, bool>, ResourceChangeInfoFilterWrapper>();

        public ModelQueryableRepositoryWatcher(IQueryableRepository<TModel> repository)
            : base(repository)
        {
        }

        public IChangeToken Watch(Func<ResourceChangeInfo<TModel>, bool> resourceFilter)
        {
            // One wrapper per filter lets repeated Watch calls with the same filter match
            // an existing token in the base instead of registering another token.
            var filterWrapper = filterWrappers.GetOrAdd(resourceFilter, f => new ResourceChangeInfoFilterWrapper(f));
            return base.Watch(filterWrapper.Filter);
        }

        #region Wrapper       
       
        private class ResourceChangeInfoFilterWrapper
        {
            private readonly Func<ResourceChangeInfo<TModel>, bool> filter;

            public ResourceChangeInfoFilterWrapper(Func<ResourceChangeInfo<TModel>, bool> filter)
            {
                this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
            }

            public bool Filter(ResourceChangeInfo changeInfo)
            {
                // This conversion runs for every change the base tests against this filter, so the
                // predicate always sees a typed view of the change.
                if (changeInfo is null) throw new ArgumentNullException(nameof(changeInfo));

                var typedChange = ResourceChangeInfo<TModel>.Create(changeInfo);
                return filter.Invoke(typedChange);
            }
        }

        #endregion
    }
}
