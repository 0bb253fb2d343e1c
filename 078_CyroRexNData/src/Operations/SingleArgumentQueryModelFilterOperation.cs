/*
 * Filter operation base that holds at most one argument, stored as the sole element of Args and
 * read back as Arg.
 */
using System;
using System.Linq;

namespace CyroRex.NData.Operations
{
	public abstract class SingleArgumentQueryModelFilterOperation : QueryModelFilterOperation
	{
		public SingleArgumentQueryModelFilterOperation(Type valueType) : base(valueType) { }

		public SingleArgumentQueryModelFilterOperation(Type valueType, object arg) : base(valueType)
		{
			Arg = arg;
		}

		public object Arg
		{
			// Null when unset; HasArg tells that apart from a stored null.
			get { return Args.FirstOrDefault(); }
			set
			{
				ValidateArg(value);
				Args = new[] { value };
			}
		}

		public bool HasArg { get { return Args.Count > 0; } }

		protected virtual void ValidateArg(object arg) { }
	}
}
