/*
 * Holds two fixed type sets that TypeHelper looks up to sort types into numeric and integral; the
 * static constructor fills both before any member is first read.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Common
{
	internal static class Constants
	{
		#region Properties

		public static ISet<Type> IntegralNumberTypes { get; }

		public static ISet<Type> NumericTypes { get; }

		#endregion Properties

		#region Constructors

		static Constants()
		{
			// Matches are by exact type, so Char, Boolean, enums and Nullable forms such as int?
			// are in neither set.
			NumericTypes = new HashSet<Type>
			{
				typeof(Byte), typeof(SByte),
				typeof(Int16), typeof(UInt16), typeof(Int32),
				typeof(UInt32), typeof(Int64), typeof(UInt64),
				typeof(Single), typeof(Double), typeof(Decimal)
			};

			IntegralNumberTypes = new HashSet<Type>
			{
				typeof(Byte), typeof(SByte),
				typeof(Int16), typeof(UInt16), typeof(Int32),
				typeof(UInt32), typeof(Int64), typeof(UInt64)
			};
		}

		#endregion Constructors
	}
}
