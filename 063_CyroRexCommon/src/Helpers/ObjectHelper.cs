/*
 * Classifies a value by its runtime type through TypeHelper and throws on null; a boxed int? is an
 * int, so it counts as numeric.
 */
using System;

namespace CyroRex.Common.Helpers
{
	public static class ObjectHelper
	{
		public static bool IsNumericValue(object value) =>
			 value != null ? TypeHelper.IsNumericType(value.GetType()) :
				throw new ArgumentNullException(nameof(value));

		public static bool IsIntegralValue(object value) =>
			value != null ? TypeHelper.IsIntegralType(value.GetType()) :
				throw new ArgumentNullException(nameof(value));
	}
}
