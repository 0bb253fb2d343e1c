using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.NData.Operations.Factories
{
    /// <summary>
    /// Creates the filter operation known under one operation name.
    /// </summary>
    public interface IQueryModelFilterOperationFactory
    {
        string OperationName { get; }

        IQueryModelFilterOperation Create();
    }

    public class QueryModelFilterOperationFactory<TOperation> : IQueryModelFilterOperationFactory
        where TOperation : IQueryModelFilterOperation, new()
    {
        public QueryModelFilterOperationFactory(string operationName)
        {
            // An empty name is rejected because Create in the composite finds a factory only by
            // its name.
            if (string.IsNullOrEmpty(operationName)) throw new ArgumentException("Operation name can not be empty.", nameof(operationName));

            OperationName = operationName;
        }

        public string OperationName { get; }

        /// <summary>
        /// Each call returns a new operation instance, so callers never share one.
        /// </summary>
        public IQueryModelFilterOperation Create() => new TOperation();
    }

    /// <summary>
    /// The named operations of an API: creates an operation by the name it was added under.
    /// </summary>
    public class CompositeQueryModelFilterOperationFactory
    {
        private readonly List<IQueryModelFilterOperationFactory> factories = new List<IQueryModelFilterOperationFactory>();

        public void Add(IQueryModelFilterOperationFactory factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));

            // Add and Create lock the same list, so factories can be added while others look names
            // up.
            lock (factories)
                factories.Add(factory);
        }

        public IQueryModelFilterOperation Create(string operationName)
        {
            lock (factories)
                return factories.FirstOrDefault(i => i.OperationName == operationName)?.Create();
        }
    }
}
