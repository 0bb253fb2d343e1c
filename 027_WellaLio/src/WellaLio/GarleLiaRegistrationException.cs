/*
 * Defines a serializable registration exception that may carry a GarleLiaError and can test it for
 * a specific code. The error is kept in a field, saved and restored under one serialization key,
 * and consulted by HasGarleLiaErrorCode.
 */
using System;
using System.Runtime.Serialization;
using WellaLio.Core.Data;

using static Messages.Strings;

namespace WellaLio
{
	[Serializable]
	public class GarleLiaRegistrationException : Exception
	{
		/// <summary>
		/// This is null when the exception is built without an error.
		/// </summary>
		private readonly GarleLiaError garleLiaError;

		public GarleLiaRegistrationException() : base(Message()) { }
		public GarleLiaRegistrationException(string message) : base(message) { }

		public GarleLiaRegistrationException(string message, GarleLiaError garleLiaError) : base(message) =>
			this.garleLiaError = garleLiaError;

		public GarleLiaRegistrationException(string message, Exception innerException) : base(message, innerException) { }

		public GarleLiaRegistrationException(string message, GarleLiaError garleLiaError, Exception innerException) : base(message, innerException) =>
			this.garleLiaError = garleLiaError;

		protected GarleLiaRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			// Reads back the value GetObjectData stores under the same key, which may be null.
			this.garleLiaError = (GarleLiaError)info.GetValue(GarleLiaErrorKey(), typeof(GarleLiaError));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			base.GetObjectData(info, context);

			info.AddValue(GarleLiaErrorKey(), this.GarleLiaError);
		}

		public GarleLiaError GarleLiaError =>
			this.garleLiaError;

		/// <summary>
		/// With no error attached, the null-conditional call yields null, and the comparison with
		/// true turns that into false rather than throwing.
		/// </summary>
		public bool HasGarleLiaErrorCode(GarleLiaErrorCode code) =>
			this.GarleLiaError?.HasCode(code) == true;

		private static string Message() =>
			GarleLiaRegistrationMessage();
	}
}
