/*
 * Lower-than-or-equal filter operation: a value passes when it compares at or below the argument.
 * Two nulls count as equal and pass, and a null value asks the argument with the sign reversed.
 */
using System;

namespace CyroRex.NData.Operations
{
	public class LteQueryModelFilterOperation : ComparableQueryModelFilterOperation
	{
		public LteQueryModelFilterOperation(Type valueType, IComparable arg) : base(valueType, arg) {}

		public override string OperationName => QueryModelFilterOperations.LowerThanOrEqual;

		protected override bool Passes(IComparable value, IComparable arg)
		{
			if (value is null && arg is null)
			{
				return true;
			}

			if (value is null)
			{
				return arg.CompareTo(value) >= 0;
			}

			return value.CompareTo(arg) <= 0;
		}
	}
}
