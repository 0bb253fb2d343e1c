/*
 * Turns an operation result into control flow by throwing its stored error, or returning normally
 * when there is none.
 */
using System;

namespace Utilities;

internal static class ResultChecker
{
	public static void ThrowIfError(this global::GarleLia.Results.IOperationResult response)
	{
		if (response == null)
		{
			throw new ArgumentNullException("response");
		}
		if (response.Error != null)
		{
			throw response.Error;
		}
	}
}
