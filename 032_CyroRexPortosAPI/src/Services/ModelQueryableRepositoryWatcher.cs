using System;
using Microsoft.Extensions.Primitives;
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.Portos.API.Services
{
    /// <summary>
    /// Lets callers filter changes by the typed model while the base watcher works on untyped
    /// change info.
    /// </summary>
    internal class ModelQueryableRepositoryWatcher<TModel> : RepositoryWatcher where TModel : IModel<string>
    {
        public ModelQueryableRepositoryWatcher(IQueryableRepository<TModel> repository)
            : base(repository)
        {
        }

        public IChangeToken Watch(Func<ResourceChangeInfo<TModel>, bool> resourceFilter)
        {
            // A new wrapper per call means repeated Watch calls with the same filter never match
            // an existing token in the base, so each registers another token.
            var filterWrapper = new ResourceChangeInfoFilterWrapper(resourceFilter);
            var token = base.Watch(filterWrapper.Filter);

            return token;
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
                if (changeInfo is null) throw new ArgumentNullException(nameof(changeInfo));

                // The typed view is built per change, so a throwing filter propagates into the
                // repository's change event.
                var typedChange = ResourceChangeInfo<TModel>.Create(changeInfo);
                var applies = filter.Invoke(typedChange);

                return applies;
            }
        }

        #endregion
    }
}
