/*
 * Filter that holds at most one operation plus a flag saying whether to apply it. A value passes
 * when there is no operation, the flag is off, or the operation accepts it. The operation must be
 * for exactly TValue, and the filter interfaces' list-editing members throw NotSupportedException,
 * so the operation changes only through protected members. The generic subclass exposes the
 * operation's argument as a Value that can be set, read and unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.NData
{
	public class SingleOperationQueryModelFilter<TValue> : IQueryModelFilter<TValue>
	{
		private IQueryModelFilterOperation operation;

		protected Type ValueType { get; } = typeof(TValue);
		
		public SingleOperationQueryModelFilter() {}
        
        public SingleOperationQueryModelFilter(IQueryModelFilterOperation<TValue> operation)
            : this(operation as IQueryModelFilterOperation) {}

        public SingleOperationQueryModelFilter(IQueryModelFilterOperation operation)
        {
            Operation = operation;
            // The apply flag starts on only when an operation was given, so a default-constructed
            // filter passes everything.
            ApplyOperation = operation != null;
        }
		
		protected IQueryModelFilterOperation Operation
		{
			get => operation;
			set
			{
				// Only an exact type match is accepted, unlike the multi-operation filter: an
				// operation over a derived type is rejected.
				if (value != null && value.ValueType != typeof(TValue))
				{
					throw new ArgumentException("Operation value type mismatch.", nameof(operation));
				}
				
				operation = value;
			}
		}
        
		protected bool ApplyOperation { get; set; }

        private IEnumerable<IQueryModelFilterOperation> GetOperations()
        {
	        var operation = Operation;
	        
	        // Enumeration mirrors Passes: nothing is listed when the operation is absent or
	        // switched off.
	        if (operation is null || !ApplyOperation)
	        {
		        return System.Linq.Enumerable.Empty<IQueryModelFilterOperation>();
	        }

	        return new[] { operation };
        }
        
		public bool Passes(TValue value)
		{
			var operation = Operation;
			
			return operation is null || !ApplyOperation || operation.Passes(value);
		}
		
		public bool Equals(SingleOperationQueryModelFilter<TValue> other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Operations are compared with the static object.Equals, so two filters without
			// operations are equal.
			return other != null && Equals(Operation, other.Operation) && ValueType == other.ValueType;
		}
		
		Type IQueryModelFilter.ValueType => ValueType;

		bool IQueryModelFilter<TValue>.Passes(TValue value)
		{
			return Passes(value);
		}

		void IQueryModelFilter<TValue>.AddOperation(IQueryModelFilterOperation<TValue> operation)
		{
			throw new NotSupportedException();
		}

		bool IQueryModelFilter<TValue>.RemoveOperation(IQueryModelFilterOperation<TValue> operation)
		{
			throw new NotSupportedException();
		}

		void IQueryModelFilter.AddOperation(IQueryModelFilterOperation operation)
		{
			throw new NotSupportedException();
		}

		bool IQueryModelFilter.RemoveOperation(IQueryModelFilterOperation operation)
		{
			throw new NotSupportedException();
		}

		void IQueryModelFilter.RemoveAllOperations()
		{
			throw new NotSupportedException();
		}

		bool IQueryModelFilter.Passes(object value)
		{
			// The cast throws when the value is not a TValue.
			return Passes((TValue)value);
		}

		IEnumerator<IQueryModelFilterOperation> IEnumerable<IQueryModelFilterOperation>.GetEnumerator()
		{
			return GetOperations().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetOperations().GetEnumerator();
		}

		bool IEquatable<IQueryModelFilter>.Equals(IQueryModelFilter other) => Equals(other as SingleOperationQueryModelFilter<TValue>);

		bool IEquatable<IQueryModelFilter<TValue>>.Equals(IQueryModelFilter<TValue> other) => Equals(other as SingleOperationQueryModelFilter<TValue>);
	}
	
	/// <summary>
	/// Adds a typed argument view over one operation of type TOperation, creating the operation on
	/// demand with its parameterless constructor.
	/// </summary>
	public class SingleOperationQueryModelFilter<TOperation, TArg, TValue> : SingleOperationQueryModelFilter<TValue>
		where TOperation : CyroRex.NData.Operations.SingleArgumentQueryModelFilterOperation<TArg, TValue>, new()
	{
		public SingleOperationQueryModelFilter() {}

		public SingleOperationQueryModelFilter(TOperation operation) : base(operation) {}

		/// <summary>
		/// Starts with the first operation of the type that the provider gives for the filter's name.
		/// </summary>
		public SingleOperationQueryModelFilter(string filterName, CyroRex.NData.Providers.IQueryModelFilterOperationProvider operationProvider)
			: base((operationProvider ?? throw new ArgumentNullException(nameof(operationProvider))).GetOperations(filterName).OfType<TOperation>().FirstOrDefault()) {}

		public TArg GetValueOrDefault()
		{
			var operation = Operation;

			if (ApplyOperation && operation != null)
			{ 
				// The stored operation is cast back to TOperation to read its argument.
				return ((TOperation)operation).Arg;	
			}
			
			return default(TArg); 
		}

		public void SetValue(TArg value)
		{
			// Setting a value also switches the operation on, so a value set after UnsetValue
			// takes effect again.
			ApplyOperation = true;

			var op = (TOperation)Operation;
			
			if (op is null)
			{
				// The first SetValue on a filter without an operation creates one, and Operation's
				// setter checks its value type.
				op = new TOperation();
				Operation = op;
			}

			op.Arg = value;
		}
		
		public void UnsetValue()
		{
			// Only the flag changes; the operation and its argument are kept. GetValueOrDefault
			// returns default until SetValue is called again.
			ApplyOperation = false;
		}

		public bool IsSetValue()
		{
			return ApplyOperation && Operation != null;
		}

		public TArg Value
		{
			get => GetValueOrDefault();
			set => SetValue(value);
		}
	}
}
