/*
 * Printer exception raised when printing a specific receipt fails, adding the ReceiptId and an
 * external request ID to the printer name kept by PrinterException. Overloads that take a printer
 * and receipt but no message build the text from them, and those with a message pass it through
 * unchanged. For serialization, the ReceiptId is written as an object and the request ID as a
 * string, each under its property name, after the base has stored its own fields.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class PrintReceiptException : PrinterException
	{
		public PrintReceiptException()
			: this(GetMessage())
		{ }

		public PrintReceiptException(string message)
			: base(message)
		{ }

		/// <summary>
		/// GetMessage runs while the arguments for the chained constructor are evaluated, so a null
		/// printer name or receipt ID throws there, before any base constructor runs.
		/// </summary>
		public PrintReceiptException(PrinterName printerName, ReceiptId receiptId, ID requestExternalId = default(ID))
			: this(GetMessage(printerName, receiptId), printerName, receiptId, requestExternalId)
		{ }

		public PrintReceiptException(string message, PrinterName printerName, ReceiptId receiptId, ID requestExternalId = default(ID))
			: base(message, printerName)
		{
			ReceiptId = receiptId ?? throw new ArgumentNullException(nameof(receiptId));
			RequestExternalId = requestExternalId;
		}

		public PrintReceiptException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public PrintReceiptException(PrinterName printerName, ReceiptId receiptId, ID requestExternalId, Exception innerException)
			: this(GetMessage(printerName, receiptId), printerName, receiptId, requestExternalId, innerException)
		{ }

		public PrintReceiptException(string message, PrinterName printerName, ReceiptId receiptId, ID requestExternalId, Exception innerException)
			: base(message, printerName, innerException)
		{
			ReceiptId = receiptId ?? throw new ArgumentNullException(nameof(receiptId));
			RequestExternalId = requestExternalId;
		}

		protected PrintReceiptException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			ReceiptId = (ReceiptId)info.GetValue(nameof(ReceiptId), typeof(ReceiptId));
			RequestExternalId = (ID)info.GetString(nameof(RequestExternalId));
		}

		public ReceiptId ReceiptId { get; }

		public ID RequestExternalId { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);

			info.AddValue(nameof(ReceiptId), ReceiptId);
			info.AddValue(nameof(RequestExternalId), (string)RequestExternalId);
		}

		private static string GetMessage()
		{
			return "Tlač dokladu zlyhala.";
		}

		private static string GetMessage(PrinterName printerName, ReceiptId receiptId)
		{
			if (printerName == null)
			{
				throw new ArgumentNullException(nameof(printerName));
			}

			if (receiptId == null)
			{
				throw new ArgumentNullException(nameof(receiptId));
			}

			// The text names the receipt number, month and year and the cash register code from
			// the ReceiptId, then the printer name in quotes; for example, number 15 and month 3
			// give 'č.15 z 3/' followed by the year.
			return $"Tlač dokladu č.{receiptId.Number} z {receiptId.Month}/{receiptId.Year} pokladne {receiptId.CashRegisterCode} na tlačiarni '{printerName}' zlyhala.";
		}
	}
}
