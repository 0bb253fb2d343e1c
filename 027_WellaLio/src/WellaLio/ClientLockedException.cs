/*
 * Defines a serializable exception that may carry the FailedRegisterResultContext of a rejected
 * registration and writes a message from it. Constructors either take a message directly or derive
 * one from the registration. The context is kept in a field, exposed as Registration, and saved
 * and restored under one serialization key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using WellaLio.Core.Data;

using static Messages.Strings;

namespace WellaLio
{
	[Serializable]
	public class ClientLockedException : Exception
	{
		/// <summary>
		/// Stays null when the exception is built without a registration, including through the
		/// message-only constructors.
		/// </summary>
		private readonly FailedRegisterResultContext registration;

		public ClientLockedException() : this(Message()) { }
		public ClientLockedException([NotNull] string message) : base(message) { }
		public ClientLockedException(FailedRegisterResultContext registration) : this(Message(registration), registration) { }
		public ClientLockedException(string message, FailedRegisterResultContext registration) : base(message) => this.registration = registration;
		public ClientLockedException([NotNull] string message, Exception innerException) : base(message, innerException) { }
		public ClientLockedException(FailedRegisterResultContext registration, Exception innerException) : this(Message(registration), registration, innerException) { }
		/// <summary>
		/// This chains through the message and inner-exception constructor first and only then
		/// stores the registration, so both end up set.
		/// </summary>
		public ClientLockedException(string message, FailedRegisterResultContext registration, Exception innerException) : this(message, innerException) => this.registration = registration;
		protected ClientLockedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			// Reads back the value that GetObjectData stores under the same key. That value can be
			// null if the original had no registration.
			this.registration = (FailedRegisterResultContext)info.GetValue(RegistrationKey(), typeof(FailedRegisterResultContext));
		}

		public FailedRegisterResultContext Registration =>
			this.registration;

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			base.GetObjectData(info, context);
			info.AddValue(RegistrationKey(), Registration);
		}

		/// <summary>
		/// The message is built in three steps: the fixed opening, then a middle part, then the
		/// fixed ending. With a registration, the middle names the request id and, when Error is
		/// non-null, the error between its own prefix and suffix. Without a registration, the
		/// middle is the no-registration text.
		/// </summary>
		private static string Message([AllowNull] FailedRegisterResultContext registration = default)
		{
			var message = ClientLockedMessage();

			if (registration is not null)
			{
				if (registration.Error is { } error)
					message += $"{ClientLockedRequestPrefix()}{registration.Request.Id}{ClientLockedErrorPrefix()}{error}{ClientLockedErrorSuffix()}";
				else

					message += $"{ClientLockedRequestPrefix()}{registration.Request.Id}{ClientLockedRequestSuffix()}";
			}
			else

				message += ClientLockedNoRegistration();

			message += ClientLockedMessageEnd();

			return message;
		}
	}
}
