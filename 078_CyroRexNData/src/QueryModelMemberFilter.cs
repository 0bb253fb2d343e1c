/*
 * Filter that reads one member or member path from a model and applies the inherited value
 * operations to what it reads. The member is resolved against TModel by MemberPathInfo, and
 * construction fails unless the final member's type is assignable to TValue. A model passes when
 * it is non-null and the filter has no operations, the path cannot be read, or the read value
 * satisfies all operations. Equality and hashing add the model type and member route to the base
 * filter's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyroRex.Data;
using CyroRex.Reflection;
using CyroRex.Reflection.Extensions;

namespace CyroRex.NData
{
	public class QueryModelMemberFilter<TModel, TValue> : QueryModelFilter<TValue>, IQueryModelMemberFilter<TModel, TValue>
	{
		private readonly MemberPathInfo memberPathInfo;

		public QueryModelMemberFilter(string memberName) : this(memberName, Enumerable.Empty<IQueryModelFilterOperation<TValue>>()) {}
		
		public QueryModelMemberFilter(string memberName, IEnumerable<IQueryModelFilterOperation<TValue>> operations)
			: this(memberName, (IEnumerable<IQueryModelFilterOperation>)operations) {}

		public QueryModelMemberFilter(string memberName, IEnumerable<IQueryModelFilterOperation> operations)
			: this(new MemberPathInfo(typeof(TModel), memberName), operations) {}

		internal QueryModelMemberFilter(MemberPathInfo memberPathInfo, IEnumerable<IQueryModelFilterOperation> operations) : base(operations)
		{
			this.memberPathInfo = memberPathInfo ?? throw new ArgumentNullException(nameof(memberPathInfo));

			var valueType = ValueType.GetTypeInfo();

			// For example, a member of type int fits TValue object, but a member of type object
			// does not fit TValue int.
			if (!valueType.IsAssignableFrom(this.memberPathInfo.LastMember.GetUnderlyingType()))
			{
				throw new ArgumentException("Member value type mismatch.", nameof(memberPathInfo));
			}
		}
		
		public Type ModelType => memberPathInfo.RootType;
		
		public string MemberName => memberPathInfo.Route;
        
        public bool IsMemberPath => memberPathInfo.IsPath;
		
		public override int GetHashCode() =>
			unchecked(((base.GetHashCode() * 16777619) ^ ModelType.GetHashCode()) * 16777619 ^ MemberName.GetHashCode());
		
		private bool TryGetValue(TModel model, out TValue value)
		{
			bool result = memberPathInfo.TryGetValue(model, out object rawValue);
			// The raw value is cast only when the path was read; otherwise the default is returned.
			value = result ? (TValue)rawValue : default(TValue);

			return result;
		}

		protected override bool Passes(object value)
		{
			// A model instance is resolved through its member. Anything else is treated as the
			// member value itself and checked by the base filter.
			if (value is TModel model)
			{
				return Passes(model);
			}
			
			return base.Passes(value);
		}

		public bool Passes(TModel model)
		{
			if (model is null)
			{
				return false;
			}

			return !HasOperations() || !TryGetValue(model, out var value) || base.Passes(value);
		}

		public bool Equals(IQueryModelMemberFilter other)
		{
			return base.Equals(other) && ModelType == other.ModelType && MemberName == other.MemberName;
		}

		public bool Equals(IQueryModelMemberFilter<TValue> other) => Equals((IQueryModelMemberFilter)other);

		public override bool Equals(object obj) => obj is IQueryModelMemberFilter other && Equals(other);
	}
}
