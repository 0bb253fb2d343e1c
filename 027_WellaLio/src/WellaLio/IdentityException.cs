/*
 * Defines a plain serializable exception with the standard constructors and no state of its own
 * beyond what Exception already stores.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WellaLio
{
	[Serializable]
	public class IdentityException : Exception
	{
		public IdentityException() { }
		public IdentityException(string message) : base(message) { }
		public IdentityException(string message, Exception innerException) : base(message, innerException) { }
		protected IdentityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		/// <summary>
		/// This only forwards to the base, since the class adds no fields to save.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) =>
			base.GetObjectData(info, context);
	}
}
