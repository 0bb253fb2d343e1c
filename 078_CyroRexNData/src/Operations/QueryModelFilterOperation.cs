/*
 * Two abstract bases for filter operations: one checks values at runtime against a ValueType, and
 * the other is typed by TValue. In both, Passes runs ValidateValue and then the subclass's
 * PassesValue, and each exposes the inherited Args through the interface. The non-generic base
 * also supplies a hash over the name, type and arguments, and routes interface equality to the
 * inherited Equals.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace CyroRex.NData.Operations
{
	public abstract class QueryModelFilterOperation : QueryModelFilterOperationBase, IQueryModelFilterOperation, IEquatable<IQueryModelFilterOperation>
	{
		protected abstract bool PassesValue(object value);

		public QueryModelFilterOperation(Type valueType) : base(valueType) { }

		public QueryModelFilterOperation(Type valueType, object[] args) : base(valueType, args) { }

		public bool Passes(object value)
		{
			ValidateValue(value);
			return PassesValue(value);
		}

		protected virtual void ValidateValue(object value)
		{
			// Null is allowed only when ValueType.CanBeNull() returns true; otherwise it throws.
			if (value == null)
			{
				if (!ValueType.CanBeNull())
				{
					throw new ArgumentException($"Invalid value type. Expecting {ValueType} but got null.");
				}
				return;
			}
			var type = value.GetType();
			// This checks assignability, not an exact match: with ValueType object, a string value
			// passes.
			if (!ValueType.GetTypeInfo().IsAssignableFrom(type))
			{
				throw new ArgumentException($"Invalid value type. Expecting {ValueType} but got {type}.");
			}
		}

		public override int GetHashCode()
		{
			// FNV-1 style hash built from the 32-bit offset basis and prime; Args are folded in
			// order, and a null arg contributes 0.
			var hash = unchecked((int)2166136261);
			hash = (hash * 16777619) ^ OperationName.GetHashCode();
			hash = (hash * 16777619) ^ ValueType.GetHashCode();
			foreach (var arg in Args)
			{
				hash = (hash * 16777619) ^ (arg != null ? arg.GetHashCode() : 0);
			}

			return hash;
		}

		IReadOnlyList<object> IQueryModelFilterOperation.Args
		{
			get { return Args; }
		}

		bool IEquatable<IQueryModelFilterOperation>.Equals(IQueryModelFilterOperation other)
		{
			return base.Equals(other as QueryModelFilterOperationBase);
		}
	}

	public abstract class QueryModelFilterOperation<TValue> : QueryModelFilterOperationBase, IQueryModelFilterOperation<TValue>
	{
		protected abstract bool PassesValue(TValue value);

		public QueryModelFilterOperation() : base(typeof(TValue)) { }

		protected QueryModelFilterOperation(object[] args) : base(typeof(TValue), args) { }

		public bool Passes(TValue value)
		{
			ValidateValue(value);
			return PassesValue(value);
		}

		protected virtual void ValidateValue(TValue value) { }

		/// <summary>
		/// This path casts and calls PassesValue directly, skipping ValidateValue; a value of
		/// another type makes the cast throw.
		/// </summary>
		bool IQueryModelFilterOperation.Passes(object value)
		{
			return PassesValue((TValue)value);
		}

		bool IEquatable<IQueryModelFilterOperation<TValue>>.Equals(IQueryModelFilterOperation<TValue> other)
		{
			return Equals(other as QueryModelFilterOperation<TValue>);
		}

		bool IEquatable<IQueryModelFilterOperation>.Equals(IQueryModelFilterOperation other)
		{
			return Equals(other as QueryModelFilterOperation<TValue>);
		}

		IReadOnlyList<object> IQueryModelFilterOperation.Args
		{
			get { return Args; }
		}
	}
}
