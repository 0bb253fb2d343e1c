/*
 * Exception for an invalid receipt number, optionally carrying the ReceiptId that was rejected.
 * The ReceiptId is stored in serialization data as an object under its property name and restored
 * by the protected constructor with GetValue.
 */
using System;
using WellaLio.Core.Data;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class InvalidReceiptNumberException : Exception
	{
		public InvalidReceiptNumberException()
			: base("Číslo dokladu je neplatné.")
		{ }

		public InvalidReceiptNumberException(string message)
			: base(message)
		{ }

		/// <summary>
		/// Requires a non-null receiptId and throws ArgumentNullException otherwise. The overload
		/// that also takes an inner exception stores the value without that check.
		/// </summary>
		public InvalidReceiptNumberException(string message, ReceiptId receiptId)
			: base(message)
		{
			this.ReceiptId = receiptId ?? throw new ArgumentNullException(nameof(receiptId));
		}

		public InvalidReceiptNumberException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public InvalidReceiptNumberException(string message, ReceiptId receiptId, Exception innerException)
			: base(message, innerException)
		{
			this.ReceiptId = receiptId;
		}

		protected InvalidReceiptNumberException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			this.ReceiptId = (ReceiptId)info.GetValue(nameof(ReceiptId), typeof(ReceiptId));
		}

		public ReceiptId ReceiptId { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);

			info.AddValue(nameof(ReceiptId), this.ReceiptId);
		}
	}
}
