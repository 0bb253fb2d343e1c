/*
 * Treats two register tokens as equal when their original request contexts carry the same origin
 * identifier, and hashes by that identifier so equal tokens hash alike.
 */
using System.Collections.Generic;
using WellaLio;
using WellaLio.Core.Data;

namespace ReceiptMapping
{
	/// <summary>
	/// Compares register requests by the identifier of their originating request.
	/// </summary>
	internal sealed class RequestOriginComparer : IEqualityComparer<RegisterToken>
	{
		private static readonly RequestOriginComparer instance = new RequestOriginComparer();

		public static RequestOriginComparer Instance => instance;

		public bool Equals(RegisterToken x, RegisterToken y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x == null || y == null)
			{
				return false;
			}

			return x.OriginalRequestContext.OriginUUID == y.OriginalRequestContext.OriginUUID;
		}

		public int GetHashCode(RegisterToken token)
		{
			// A null token hashes to 0, which fits Equals, where two nulls are equal and a null
			// never equals a token.
			if (token == null)
			{
				return 0;
			}

			return token.OriginalRequestContext.OriginUUID.GetHashCode();
		}
	}
}
