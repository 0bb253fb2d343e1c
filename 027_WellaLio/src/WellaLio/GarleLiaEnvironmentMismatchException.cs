/*
 * Defines an exception for a GarleLiaEnvironment mismatch that can keep the required and actual
 * environments. Public constructors take only a message and inner exception. The internal ones
 * accept a ValueMismatch, and the constructor with all three arguments copies its Required and
 * Actual into the two properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Assertions;

using static Messages.Strings;
using WellaLio.Configuration;

namespace WellaLio
{
	public class GarleLiaEnvironmentMismatchException : Exception
	{
		/// <summary>
		/// Public callers cannot pass a mismatch, so these overloads cast null to pick the internal
		/// constructor and leave both environments null.
		/// </summary>
		public GarleLiaEnvironmentMismatchException()
			: this(GetMessage(), (ValueMismatch<GarleLiaEnvironment>?)null) { }

		public GarleLiaEnvironmentMismatchException(string message)
			: this(message, (ValueMismatch<GarleLiaEnvironment>?)null) { }

		internal GarleLiaEnvironmentMismatchException(ValueMismatch<GarleLiaEnvironment>? mismatch)
			: this(GetMessage(mismatch), mismatch) { }

		internal GarleLiaEnvironmentMismatchException(string message, ValueMismatch<GarleLiaEnvironment>? mismatch)
			: this(message, mismatch, null) { }

		public GarleLiaEnvironmentMismatchException(string message, Exception? innerException)
			: this(message, (ValueMismatch<GarleLiaEnvironment>?)null, innerException) { }

		internal GarleLiaEnvironmentMismatchException(ValueMismatch<GarleLiaEnvironment>? mismatch, Exception? innerException)
			: this(GetMessage(mismatch), mismatch, innerException) { }

		internal GarleLiaEnvironmentMismatchException(string message, ValueMismatch<GarleLiaEnvironment>? mismatch, Exception? innerException)
			: base(message, innerException)
		{
			// A null mismatch leaves both properties null through the null-conditional access.
			this.RequiredEnvironment = mismatch?.Required;
			this.ActualEnvironment = mismatch?.Actual;
		}

		public GarleLiaEnvironment? RequiredEnvironment { get; }
		public GarleLiaEnvironment? ActualEnvironment { get; }

		/// <summary>
		/// With a mismatch, the message names the required environment and then the actual one.
		/// Without one, it falls back to a fixed text.
		/// </summary>
		[return: NotNull]
		private static string GetMessage([AllowNull] ValueMismatch<GarleLiaEnvironment>? mismatch = default) =>
			mismatch is not null ?
				$"{EnvironmentMismatchRequiredPrefix()}{mismatch.Required}{EnvironmentMismatchActualSeparator()}{mismatch.Actual}{MessageEnd()}" :
				EnvironmentMismatchMessage();
	}
}
