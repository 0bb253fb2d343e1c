/*
 * Filter over values of one type that holds a list of operations and lets a value pass only when
 * every operation accepts it. Operations arrive through the constructor or AddOperation, which
 * checks that each operation's value type fits the filter's. Reads and writes of the list lock on
 * the list itself. Equality compares value types and treats the operations as an unordered
 * collection, and the hash sums operation hashes to match. A small context class pairs an
 * operation description with a value type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyroRex.Collections.Comparers;

namespace CyroRex.NData
{
	public class QueryModelFilter<TValue> : IQueryModelFilter<TValue>
	{
		/// <summary>
		/// Mutable list of operations; the methods that read or change it lock on this same
		/// instance.
		/// </summary>
		private readonly IList<IQueryModelFilterOperation> operations;
		private readonly CollectionComparer<IQueryModelFilterOperation> operationsComparer;
		
		public QueryModelFilter() : this(Enumerable.Empty<IQueryModelFilterOperation<TValue>>()) {}
        
        public QueryModelFilter(IEnumerable<IQueryModelFilterOperation<TValue>> operations) : this((IEnumerable<IQueryModelFilterOperation>)operations) {}

		public QueryModelFilter(IEnumerable<IQueryModelFilterOperation> operations)
		{
			if (operations is null)
			{
				throw new ArgumentNullException(nameof(operations));
			}
			
			// Compares operation collections without regard to order, so filters built from the
			// same operations in a different order are equal.
			operationsComparer = new CollectionComparer<IQueryModelFilterOperation>(CollectionOrderComparision.Irrespective);
			this.operations = new List<IQueryModelFilterOperation>();

			foreach (var operation in operations)
			{
				// Going through AddOperation applies the null and type checks to each initial
				// operation. A subclass override of AddOperation also runs here, before the
				// subclass constructor body.
				AddOperation(operation);
			}
		}

		public Type ValueType => typeof(TValue);

		protected bool HasOperations()
		{
			lock (operations)
			{
				return operations.Count > 0;
			}
		}

		public virtual void AddOperation(IQueryModelFilterOperation operation)
		{
			if (operation is null)
			{
				throw new ArgumentNullException(nameof(operation));
			}

			var operationType = operation.ValueType.GetTypeInfo();
			var type = ValueType.GetTypeInfo();

			// The operation's value type must be the filter's type or derive from it. For example,
			// an operation over string fits a filter over object, but an operation over object
			// does not fit a filter over string.
			if (!type.IsAssignableFrom(operationType))
			{
				throw new InvalidOperationException("Filter value type mismatch.");
			}

			lock (operations)
			{
				operations.Add(operation);
			}
		}

		public bool RemoveOperation(IQueryModelFilterOperation operation)
		{
			if (operation is null)
			{
				throw new ArgumentNullException(nameof(operation));
			}

			lock (operations)
			{
				return operations.Remove(operation);
			}
		}
        
        public void AddOperation(IQueryModelFilterOperation<TValue> operation)
        {
            AddOperation(operation as IQueryModelFilterOperation);
        }
        
        public virtual bool RemoveOperation(IQueryModelFilterOperation<TValue> operation)
        {
            return RemoveOperation(operation as IQueryModelFilterOperation);
        }

		public void RemoveAllOperations()
		{
			lock (operations)
			{
				operations.Clear();
			}
		}

		public bool Passes(TValue value)
		{
			lock (operations)
			{
				// With no operations, All returns true, so an empty filter passes every value.
				// Evaluation stops at the first operation that rejects the value.
				return operations.All(i => i.Passes(value));
			}
		}

		public override int GetHashCode()
		{
			// The operations' hashes are summed, so their order does not matter, then the value
			// type is mixed in FNV-style. Equal filters hash alike whatever the order.
			var hash = unchecked((int)2166136261);

			var operationsArray = operations.ToArray();
			
			for (var index = 0; index < operationsArray.Length; index++)
			{
				var operation = operationsArray[index];
				
				unchecked
				{
					// A null operation adds nothing to the sum.
					hash += operation?.GetHashCode() ?? 0;
				}
			}
			
			unchecked
			{
				hash = (hash * 16777619) ^ ValueType.GetHashCode();	
			}
			
			return hash;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IQueryModelFilter);
		}
		
		public bool Equals(IQueryModelFilter other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			
			lock (operations)
			{
				// The other filter is handed to the comparer as itself, since it enumerates as its
				// own operations.
				return other != null && ValueType == other.ValueType && operationsComparer.Equals(operations, other);
			}
		}

		public bool Equals(IQueryModelFilter<TValue> other)
		{
			return Equals(other as IQueryModelFilter);
		}

		public bool Equals(QueryModelFilter<TValue> other)
		{
			return Equals(other as IQueryModelFilter);
		}

		public static bool Equals(QueryModelFilter<TValue> first, QueryModelFilter<TValue> second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first is null || second is null)
			{
				return false;
			}
			
			return first.Equals(second);
		}
        
		protected virtual bool Passes(object value)
		{
			// The cast throws when the value is not a TValue.
			return Passes((TValue)value);
		}

		bool IQueryModelFilter.Passes(object value)
		{
			return Passes(value);
		}

		IEnumerator<IQueryModelFilterOperation> IEnumerable<IQueryModelFilterOperation>.GetEnumerator()
		{
			lock (operations)
			{
				return operations.GetEnumerator();
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			lock (operations)
			{
				return operations.GetEnumerator();
			}
		}
	}
	
	/// <summary>
	/// Carries the two inputs needed to create a filter operation; both are required.
	/// </summary>
	public class QueryModelFilterOperationCreationContext
	{
		public QueryModelFilterOperationCreationContext(
			IQueryModelFilterOperationDescription operationDescription,
			Type valueType)
		{
			OperationDescription = operationDescription ??
			                       throw new ArgumentNullException(nameof(operationDescription));
			ValueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
		}
		
		public IQueryModelFilterOperationDescription OperationDescription { get; }
		
		public Type ValueType { get;  }
	}
}
