/*
 * Greater-than-or-equal filter operation: a value passes when it compares at or above the
 * argument. Two nulls count as equal and pass, and a null value asks the argument with the sign
 * reversed.
 */
using System;

namespace CyroRex.NData.Operations
{
	public class GteQueryModelFilterOperation : ComparableQueryModelFilterOperation
	{
		public GteQueryModelFilterOperation(Type valueType, IComparable arg) : base(valueType, arg) {}

		public override string OperationName => QueryModelFilterOperations.GreaterThanOrEqual;

		protected override bool Passes(IComparable value, IComparable arg)
		{
			if (value is null && arg is null)
			{
				return true;
			}

			if (value is null)
			{
				return arg.CompareTo(value) <= 0;
			}

			return value.CompareTo(arg) >= 0;
		}
	}
}
