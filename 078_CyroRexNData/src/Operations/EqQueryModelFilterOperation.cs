/*
 * Equality filter operation that tests a value against its single argument with a non-generic
 * equality comparer. The comparer defaults to DefaultEqualityComparer.Instance, is fixed at
 * construction and is also used by the not-equal subclass.
 */
using System;
using System.Collections;
using CyroRex.NData.Comparers;

namespace CyroRex.NData.Operations
{
	public class EqQueryModelFilterOperation : SingleSameTypeArgumentQueryModelFilterOperation
	{
		private readonly IEqualityComparer comparer;
		
		public EqQueryModelFilterOperation(Type valueType, object arg) :
			this(valueType, arg, DefaultEqualityComparer.Instance) {}
		
		public EqQueryModelFilterOperation(Type valueType, object arg, IEqualityComparer comparer) : base(valueType, arg)
		{
			// A null comparer is rejected here instead of failing later inside Passes.
			this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
		}

		public override string OperationName => QueryModelFilterOperations.Equal;

		protected override bool Passes(object value, object arg)
		{
			return comparer.Equals(value, arg);
		}
	}
}
