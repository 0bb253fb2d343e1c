/*
 * Not-equal filter operation. It reuses the equality operation's constructors and comparer and
 * returns the negation of the equality test, so a given comparer decides both operations alike.
 */
using System;
using System.Collections;
using CyroRex.NData.Comparers;

namespace CyroRex.NData.Operations
{
	public sealed class NeqQueryModelFilterOperation : EqQueryModelFilterOperation
	{
		public NeqQueryModelFilterOperation(Type valueType, object arg) :
			this(valueType, arg, DefaultEqualityComparer.Instance) {}
		
		public NeqQueryModelFilterOperation(Type valueType, object arg, IEqualityComparer comparer)
			: base(valueType, arg, comparer) {}

		public override string OperationName => QueryModelFilterOperations.NotEqual;

		protected override bool Passes(object value, object arg)
		{
			return !base.Passes(value, arg);
		}
	}
}
