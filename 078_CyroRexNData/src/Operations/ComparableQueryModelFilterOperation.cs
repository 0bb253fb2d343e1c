/*
 * Base for ordering filter operations: arguments whose runtime type does not implement IComparable
 * are rejected, and each check goes to a typed Passes overload that subclasses define.
 */
using System;

namespace CyroRex.NData.Operations
{
	public abstract class ComparableQueryModelFilterOperation : SingleSameTypeArgumentQueryModelFilterOperation
	{
		public ComparableQueryModelFilterOperation(Type valueType, IComparable arg) : base(valueType, arg) {}

		protected sealed override bool Passes(object value, object arg)
		{
			// If either side is null the check fails before any comparison. Through this path the
			// typed overload only ever receives two non-null operands.
			return value != null && arg != null && Passes((IComparable)value, (IComparable)arg);
		}

		protected abstract bool Passes(IComparable value, IComparable arg);
		
		protected override void ValidateArg(object arg)
		{
			base.ValidateArg(arg);
			
			var argType = arg?.GetType();

			if (argType != null && !typeof(IComparable).IsAssignableFrom(argType))
			{
				throw new ArgumentException("Argument must implement IComparable interface.", nameof(arg));
			}
		}
	}
}
