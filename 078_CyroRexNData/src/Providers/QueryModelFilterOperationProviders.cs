using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.NData.Providers
{
    /// <summary>
    /// Gives the operations a named filter starts with.
    /// </summary>
    public interface IQueryModelFilterOperationProvider
    {
        IEnumerable<IQueryModelFilterOperation> GetOperations(string key);
    }

    /// <summary>
    /// Gives no operations: filters start empty.
    /// </summary>
    public class NoOpQueryModelFilterOperationProvider : IQueryModelFilterOperationProvider
    {
        public IEnumerable<IQueryModelFilterOperation> GetOperations(string key) => Enumerable.Empty<IQueryModelFilterOperation>();
    }

    /// <summary>
    /// Gives the operations of all its providers, in their order.
    /// </summary>
    public class CompositeQueryModelFilterOperationProvider : IQueryModelFilterOperationProvider
    {
        private readonly IReadOnlyList<IQueryModelFilterOperationProvider> providers;

        public CompositeQueryModelFilterOperationProvider(params IQueryModelFilterOperationProvider[] providers)
        {
            if (providers == null) throw new ArgumentNullException(nameof(providers));

            this.providers = providers.ToList();
        }

        public IEnumerable<IQueryModelFilterOperation> GetOperations(string key)
            => providers.SelectMany(i => i.GetOperations(key)).ToList();
    }
}
