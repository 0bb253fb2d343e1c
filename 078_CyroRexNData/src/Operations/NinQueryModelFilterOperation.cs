/*
 * Filter operation that reports the NotIn name and inverts the inherited two-argument PassesValue
 * result; the shorter constructor supplies the default equality comparer.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.NData.Operations
{
	public class NinQueryModelFilterOperation : InQueryModelFilterOperation
	{
		public NinQueryModelFilterOperation(Type valueType, IEnumerable<object> arg) : this(valueType, arg, Comparers.DefaultEqualityComparer.Instance)
		{
		}

		public NinQueryModelFilterOperation(Type valueType, IEnumerable<object> arg, IEqualityComparer<object> comparer) : base(valueType, arg, comparer)
		{
		}

		public override string OperationName { get { return QueryModelFilterOperations.NotIn; } }

		protected override bool PassesValue(object value, IEnumerable<object> arg)
		{
			// The arguments and comparer are the same as in the base, so only the outcome flips.
			return !base.PassesValue(value, arg);
		}
	}
}
