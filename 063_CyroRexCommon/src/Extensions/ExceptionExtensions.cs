/*
 * Throws the given exception object when called as an extension method.
 */
using System;

namespace CyroRex.Common.Extensions
{
	public static class ExceptionExtensions
	{
		#region Static Methods

		public static void Throw(this Exception ex)
		{
			throw ex;
		}

		#endregion Static Methods
	}
}
