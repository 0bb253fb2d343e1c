/*
 * Treats two register tokens as equal when their original request contexts have the same origin
 * UUID. RegisterTokenQueue uses this comparer by default, so it turns away a second token for an
 * origin that is already queued.
 */
using System.Collections.Generic;
using WellaLio.Core.Data;

namespace WellaLio.Application.Domain.Comparers
{
	internal sealed class RegisterTokenQueueEqualityComparer : IEqualityComparer<RegisterToken>
	{
		public RegisterTokenQueueEqualityComparer()
		{
		}

		public bool Equals(RegisterToken x, RegisterToken y)
		{
			// The same reference, including two nulls, counts as equal before any member is read.
			if (x == y)
				return true;

			if (x is null || y is null)
				return false;

			return x.OriginalRequestContext.OriginUUID == y.OriginalRequestContext.OriginUUID;
		}

		public int GetHashCode(RegisterToken token)
		{
			// Null hashes to zero, which agrees with Equals treating two nulls as equal.
			if (token is null)
				return 0;

			return token.OriginalRequestContext.OriginUUID.GetHashCode();
		}
		
		public static RegisterTokenQueueEqualityComparer Instance { get; } = new RegisterTokenQueueEqualityComparer();
	}
}
