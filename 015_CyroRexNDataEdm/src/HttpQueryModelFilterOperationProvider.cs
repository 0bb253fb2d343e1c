/*
 * Holds a fixed list of key and operation pairs taken at construction and answers lookups by
 * yielding each non-null operation registered under a matching key, in registration order. Keys
 * may repeat, so one key can yield several operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.NData.Providers;

namespace CyroRex.NData.Edm
{
    public class HttpQueryModelFilterOperationProvider : IQueryModelFilterOperationProvider
    {
        private readonly IList<KeyValuePair<string, IQueryModelFilterOperation>> operations;

        public HttpQueryModelFilterOperationProvider(IEnumerable<KeyValuePair<string, IQueryModelFilterOperation>> operations)
        {
            if (operations == null)
            {
                throw new ArgumentNullException(nameof(operations));
            }

            // ToList materializes the input once, so lookups iterate a list rather than re-running
            // the caller's sequence.
            this.operations = operations.ToList();
        }

        public IEnumerable<IQueryModelFilterOperation> GetOperations(string key)
        {
            // Because this is an iterator, the lock is taken on the first MoveNext and held across
            // each yield until enumeration ends or the enumerator is disposed.
            lock (this.operations)
            {
                foreach (var item in this.operations)
                {
                    var value = item.Value;

                    // String equality here is ordinal, and a null key matches only entries
                    // registered with a null key.
                    if (value != null && item.Key == key)
                    {
                        yield return value;
                    }
                }
            }
        }
    }
}
