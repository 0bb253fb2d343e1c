/*
 * Describes one validation error for a named member: the member name, a message or a code or both,
 * and optionally the offending value. The shorter constructors chain to the four-argument one,
 * which does all the checks.
 */
using System;

namespace WellaLio.Core.Validation
{
	public sealed class MemberValidationFailure
	{
		private string memberName;
		private string errorMessage;
		private string errorCode;
		private object value;

		public string MemberName
		{
			get
			{
				return this.memberName;
			}
			private set
			{
				this.memberName = value;
			}
		}

		public string Message
		{
			get
			{
				return this.errorMessage;
			}
			private set
			{
				this.errorMessage = value;
			}
		}

		public string Code
		{
			get
			{
				return this.errorCode;
			}
			set
			{
				this.errorCode = value;
			}
		}

		public object Value
		{
			get
			{
				return this.value;
			}
			private set
			{
				this.value = value;
			}
		}

		public MemberValidationFailure(string memberName, string errorMessage)
			: this(memberName, errorMessage, null)
		{
		}

		public MemberValidationFailure(string memberName, string errorMessage, object value)
			: this(memberName, errorMessage, null, value)
		{
		}

		public MemberValidationFailure(string memberName, string errorMessage, string errorCode, object value)
		{

			if (String.IsNullOrEmpty(memberName))
			{
				throw new ArgumentNullException(nameof(memberName));
			}

			// At least one of code and message must be present. Code 'E1' with a null message
			// passes, but a null code with an empty message throws; the two shorter overloads pass
			// a null code, so they need a non-empty message.
			if (errorCode == null && String.IsNullOrEmpty(errorMessage))
			{
				throw new ArgumentException("Message and code cannot both be null.");
			}

			this.MemberName = memberName;
			this.Code = errorCode;
			this.Message = errorMessage;
			this.Value = value;
		}
	}
}
