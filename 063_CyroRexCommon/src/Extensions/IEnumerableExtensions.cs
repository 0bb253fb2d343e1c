/*
 * Freezes or unfreezes every item of a sequence in one pass and returns the same sequence object,
 * so a lazily built sequence is evaluated again when the caller enumerates it.
 */
using System.Collections.Generic;

namespace CyroRex.Common.Extensions
{
	public static class IEnumerableExtensions
	{
		#region Static Methods

		public static IEnumerable<TSource> FreezeAll<TSource>(this IEnumerable<TSource> self)
			where TSource : IFreezable
		{
			foreach (var obj in self)
				obj.Freeze();

			return self;
		}

		public static IEnumerable<TSource> UnfreezeAll<TSource>(this IEnumerable<TSource> self)
			where TSource : IFreezable
		{
			foreach (var obj in self)
				obj.Unfreeze();

			return self;
		}

		#endregion Static Methods
	}
}
