/*
 * Supplies ordering and equality comparers: one for DateTimeOffset and a generic one for
 * comparable structs, both usable as the explicit comparer for range intersection, plus an
 * equality comparer that treats two control tokens as equal when their requests are equal. The
 * DateTimeOffset and token comparers are each shared as one instance through GetInstance.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Comparers;

namespace Adapters
{
	internal sealed class DateTimeOffsetComparer : IComparer<DateTimeOffset>
	{
		private static readonly DateTimeOffsetComparer Instance = new DateTimeOffsetComparer();

		public int Compare(DateTimeOffset x, DateTimeOffset y)
		{
			// DateTimeOffset.Compare orders by the UTC instant, so 10:00+02:00 and 08:00+00:00
			// compare as equal.
			return DateTimeOffset.Compare(x, y);
		}

		public static DateTimeOffsetComparer GetInstance()
		{
			return Instance;
		}
	}

	internal sealed class ComparableComparer<T> : IComparer<T>
		where T : struct, IComparable
	{
		public int Compare(T x, T y)
		{
			// Goes through the non-generic IComparable.CompareTo(object), so y is boxed on every
			// comparison.
			return x.CompareTo(y);
		}
	}

	internal sealed class RegisterControlTokenComparer : IEqualityComparer<IRegisterControlToken>
	{
		private static readonly RegisterControlTokenComparer Instance = new RegisterControlTokenComparer();

		public bool Equals(IRegisterControlToken x, IRegisterControlToken y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x == null || y == null)
			{
				return false;
			}

			// Equality and hashing both defer to the same request comparer, so tokens with equal
			// requests also produce equal hash codes.
			return RegistrationRequestDataEqualityComparer.Instance.Equals(x.Request, y.Request);
		}

		public int GetHashCode(IRegisterControlToken obj)
		{
			if (obj == null)
			{
				return 0;
			}

			return RegistrationRequestDataEqualityComparer.Instance.GetHashCode(obj.Request);
		}

		public static RegisterControlTokenComparer GetInstance()
		{
			return Instance;
		}
	}
}
