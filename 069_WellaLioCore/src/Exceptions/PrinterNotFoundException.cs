/*
 * Printer exception for a printer that could not be found, taking the printer name as a plain
 * string and converting it with an explicit cast to PrinterName for the base. The Create factories
 * give a message that names the printer, since GetDefaultMessage falls back to general text when
 * the name is null. Serialization adds nothing of its own: the base stores and restores the
 * printer name.
 */
using WellaLio.Core.Printing;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class PrinterNotFoundException : PrinterException
	{
		/// <summary>
		/// Calls GetDefaultMessage with no name, so the general text is used.
		/// </summary>
		public PrinterNotFoundException()
			: base(GetDefaultMessage())
		{ }

		public PrinterNotFoundException(string message)
			: base(message)
		{ }

		public PrinterNotFoundException(string message, string printerName)
			: base(message, (PrinterName)printerName)
		{ }

		public PrinterNotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public PrinterNotFoundException(string message, string printerName, Exception innerException)
			: base(message, (PrinterName)printerName, innerException)
		{ }

		protected PrinterNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);
		}

		private static string GetDefaultMessage(string printerName = null)
		{
			if (printerName == null)
			{
				return "Tlačiareň nebola nájdená.";
			}

			return $"Tlačiareň '{printerName}' nebola nájdená.";
		}

		public static PrinterNotFoundException Create(string printerName)
		{
			return new PrinterNotFoundException(GetDefaultMessage(printerName), printerName);
		}

		public static PrinterNotFoundException Create(string printerName, Exception innerException)
		{
			return new PrinterNotFoundException(GetDefaultMessage(printerName), printerName, innerException);
		}
	}
}
