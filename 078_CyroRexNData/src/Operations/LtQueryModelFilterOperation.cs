/*
 * Lower-than filter operation: a value passes when it compares below the argument. Two nulls fail,
 * and a null value asks the argument's CompareTo with the sign reversed.
 */
using System;

namespace CyroRex.NData.Operations
{
	public class LtQueryModelFilterOperation : ComparableQueryModelFilterOperation
	{
		public LtQueryModelFilterOperation(Type valueType, IComparable arg) : base(valueType, arg) {}

		public override string OperationName => QueryModelFilterOperations.LowerThan;

		protected override bool Passes(IComparable value, IComparable arg)
		{
			if (value is null && arg is null)
			{
				return false;
			}

			if (value is null)
			{
				return arg.CompareTo(value) > 0;
			}

			return value.CompareTo(arg) < 0;
		}
	}
}
