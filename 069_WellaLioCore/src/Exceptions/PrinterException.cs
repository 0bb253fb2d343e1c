/*
 * Base exception for printer failures, optionally naming the printer concerned. The printer name
 * is serialized as a string under its property name and restored with an explicit cast to
 * PrinterName, so derived exceptions that call the base GetObjectData and the base serialization
 * constructor keep it. GetMessage builds the default text, which is general when no name is given
 * and names the printer otherwise.
 */
using WellaLio.Core.Printing;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class PrinterException : Exception
	{
		public PrinterException()
			: this(GetMessage())
		{ }

		public PrinterException(string message)
			: base(message)
		{ }

		public PrinterException(PrinterName printerName)
			: this(GetMessage(printerName), printerName)
		{ }

		/// <summary>
		/// Stores printerName as given, without a null check, so a null name leaves the property
		/// null.
		/// </summary>
		public PrinterException(string message, PrinterName printerName)
			: base(message)
		{
			PrinterName = printerName;
		}

		public PrinterException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		public PrinterException(string message, PrinterName printerName, Exception innerException)
			: base(message, innerException)
		{
			PrinterName = printerName;
		}

		protected PrinterException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			PrinterName = (PrinterName)info.GetString(nameof(PrinterName));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			base.GetObjectData(info, context);

			info.AddValue(nameof(PrinterName), (string)PrinterName);
		}

		public PrinterName PrinterName { get; }

		private static string GetMessage(PrinterName printerName = null)
		{
			if (printerName == null)
			{
				return "Tlačiareň ohlásila chybu.";
			}

			return $"Tlačiareň '{printerName.ToString()}' ohlásila chybu.";
		}
	}
}
