/*
 * Printer exception for a printer that is not ready to print, using a fixed default text unless a
 * message is given. The printer name, when supplied, goes to PrinterException, which also handles
 * its serialization.
 */
using WellaLio.Core.Printing;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class PrinterNotReadyException : PrinterException
	{
		/// <summary>
		/// Shared by the parameterless and printer-name constructors, so both report the same text.
		/// </summary>
		private const string DefaultMessage = "Tlačiareň nie je pripravená. Prosím skontrolujte, či je tlačiareň pripojená k dátovému úložisku a zapnutá.";

		public PrinterNotReadyException()
			: base(DefaultMessage)
		{ }

		public PrinterNotReadyException(string message)
			: base(message)
		{ }

		public PrinterNotReadyException(PrinterName printerName)
			: base(DefaultMessage, printerName)
		{ }

		public PrinterNotReadyException(string message, PrinterName printerName)
			: base(message, printerName)
		{ }

		public PrinterNotReadyException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public PrinterNotReadyException(string message, PrinterName printerName, Exception innerException)
			: base(message, printerName, innerException)
		{ }

		/// <summary>
		/// For a printer whose read status is not ready: the status is appended to the message.
		/// </summary>
		public static PrinterNotReadyException FromStatus(PrinterStatusInfo statusInfo, string message)
			=> new PrinterNotReadyException($"{message} {statusInfo}");

		/// <summary>
		/// Restores state through PrinterException only, since this class keeps no fields of its
		/// own to read back.
		/// </summary>
		protected PrinterNotReadyException(SerializationInfo serializationInfo, StreamingContext streamingContext)
			: base(serializationInfo, streamingContext)
		{ }
	}
}
