/*
 * Compares objects purely by identity. Equals is reference equality and GetHashCode uses the
 * runtime identity hash, ignoring any overridden Equals or GetHashCode, so two distinct but
 * value-equal objects stay separate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WellaLio.Core.Data.Helpers;

namespace WellaLio.Core.Data.Comparers
{
	public sealed class ReferenceEqualityComparer : IEqualityComparer, IEqualityComparer<object>
	{
		public new bool Equals(object x, object y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(object obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}

		public static ReferenceEqualityComparer Instance { get; } = new ReferenceEqualityComparer();
	}
}
