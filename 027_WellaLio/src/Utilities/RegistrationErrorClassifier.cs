/*
 * Decides whether a failed registration may be retried. Timeouts and network errors always may,
 * registration errors only when they carry the Other error code, and anything else, including
 * null, never.
 */
using System;

namespace Utilities;

internal static class RegistrationErrorClassifier
{
	internal static bool IsRetryable(Exception? exception)
	{
		if (!(exception is TimeoutException) && !(exception is WellaLio.Core.Exceptions.NetworkException))
		{
			if (exception is WellaLio.Core.Exceptions.GarleLiaRegistrationException exception2)
			{
				return exception2.HasGarleLiaErrorCode(WellaLio.Core.Data.GarleLiaErrorCode.Other);
			}
			return false;
		}
		return true;
	}
}
