/*
 * Exception thrown when no identity can be found, optionally carrying the ORP code of the cash
 * register whose identity was sought. The code travels through serialization as a string:
 * GetObjectData writes it under the property's name, and the protected constructor reads it back
 * with an explicit cast to ORPCode. GetMessage supplies the default text when no message is
 * passed.
 */
using System;
using System.Security.Permissions;
using WellaLio.Core.Data;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class IdentityNotFoundException : IdentityException
	{
		public ORPCode CashRegisterCode { get; }

		public IdentityNotFoundException() : base(GetMessage())
		{ }

		/// <summary>
		/// Chains to the parameterless constructor, so the message is the general text from
		/// GetMessage() without the code; the code is only stored in the property.
		/// </summary>
		public IdentityNotFoundException(ORPCode cashRegisterCode) : this()
		{
			this.CashRegisterCode = cashRegisterCode;
		}

		public IdentityNotFoundException(string message) : base(message)
		{ }

		public IdentityNotFoundException(string message, ORPCode cashRegisterCode) : base(message)
		{
			this.CashRegisterCode = cashRegisterCode;
		}

		public IdentityNotFoundException(string message, Exception innerException) : base(message, innerException)
		{ }

		public IdentityNotFoundException(string message, ORPCode cashRegisterCode, Exception innerException) : base(message, innerException)
		{
			this.CashRegisterCode = cashRegisterCode;
		}

		protected IdentityNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			this.CashRegisterCode = (ORPCode)info.GetString(nameof(CashRegisterCode));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);

			info.AddValue(nameof(CashRegisterCode), (string)this.CashRegisterCode);
		}

		private static string GetMessage(ORPCode cashRegisterCode = null)
		{
			if (cashRegisterCode == null)
			{
				return "Identita nebola nájdená.";
			}

			return $"Identita pre on-line kód pokladne '{cashRegisterCode}' nebola nájdená.";
		}
	}
}
