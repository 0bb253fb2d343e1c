/*
 * Reflection helpers that fetch an attribute of one type declared on a property, either throwing
 * when it is absent or returning a found flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace CyroRex.DBF.Extensions
{
	internal static class PropertyInfoExtensions
	{
		public static TAttribute GetAttribute<TAttribute>(this PropertyInfo self) where TAttribute : Attribute
		{
			if (!self.TryGetAttribute<TAttribute>(out var attribute))
			{
				throw new InvalidOperationException($"Attribute of type {typeof(TAttribute)} not found on given property.");
			}

			return attribute;
		}

		public static bool TryGetAttribute<TAttribute>(this PropertyInfo propertyInfo, [NotNullWhen(true)] out TAttribute? attribute) where TAttribute : Attribute
		{
			// Passing false leaves inherited attributes out, so an attribute declared only on an
			// overridden base property is not found.
			attribute = (TAttribute?)propertyInfo.GetCustomAttribute(typeof(TAttribute), false);
			return attribute is not null;
		}
	}
}
