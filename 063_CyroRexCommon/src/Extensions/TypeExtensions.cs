/*
 * Type tests that delegate to TypeHelper's fixed sets; IsNullable is true only for Nullable<T>,
 * not for reference types.
 */
using CyroRex.Common.Helpers;
using System;

namespace CyroRex.Common.Extensions
{
	public static class TypeExtensions
	{
		public static bool IsNullable(this Type self) =>
				Nullable.GetUnderlyingType(self) != null;

		public static bool IsNumeric(this Type type) =>
				TypeHelper.IsNumericType(type);

		public static bool IsIntegral(this Type type) =>
				TypeHelper.IsIntegralType(type);
	}
}
