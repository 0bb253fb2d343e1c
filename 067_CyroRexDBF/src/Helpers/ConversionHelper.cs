/*
 * Decides whether a value can be converted to a property's type. The target, unwrapped from
 * Nullable, must be in a fixed type list and the source type must implement IConvertible.
 */
using System;
using System.Linq;

namespace CyroRex.DBF.Helpers
{
	internal class ConversionHelper
	{
		private static readonly Type[] ConvertTypes =
		{
			typeof(Object),
			typeof(DBNull),
			typeof(Boolean),
			typeof(Char),
			typeof(SByte),
			typeof(Byte),
			typeof(Int16),
			typeof(UInt16),
			typeof(Int32),
			typeof(UInt32),
			typeof(Int64),
			typeof(UInt64),
			typeof(Single),
			typeof(Double),
			typeof(Decimal),
			typeof(DateTime),
			typeof(Object),
			typeof(String)
		};

		internal static bool CanChangeType(Type sourceType, Type destinationType)
		{
			// Example: a Double column and an int? property pass, because int? unwraps to Int32,
			// which is listed, and Double implements IConvertible.
			return ConvertTypes.Contains(Nullable.GetUnderlyingType(destinationType) ?? destinationType) && typeof(IConvertible).IsAssignableFrom(sourceType);
		}
	}
}
