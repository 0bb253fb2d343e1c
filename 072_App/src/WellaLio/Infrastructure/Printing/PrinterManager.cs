/*
 * Keeps a registry of printers keyed by name, with an optional default printer. Lookups and
 * additions lock the list, and each name can be registered only once. Lookup by name is a linear
 * scan of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.Resources;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Printing;

namespace WellaLio.Infrastructure.Printing
{
	public sealed class PrinterManager : IPrinterProvider
	{
		private readonly IList<KeyValuePair<PrinterName, IPrinter>> _printers;

		public PrinterManager()
		{
			_printers = new List<KeyValuePair<PrinterName, IPrinter>>();
		}

		internal PrinterName DefaultPrinterName { get; private set; }

		public void RegisterPrinter(IPrinter printer)
		{
			RegisterPrinter(printer, false);
		}

		/// <summary>
		/// A duplicate name throws before the default is touched; a later default registration
		/// replaces the earlier one.
		/// </summary>
		public void RegisterPrinter(IPrinter printer, bool isDefault)
		{
			if (printer is null)
			{
				throw new ArgumentNullException(StringTable.GetString3());
			}

			AddPrinter(printer.Name, printer);

			if (isDefault)
			{
				DefaultPrinterName = printer.Name;
			}
		}

		public IPrinter GetDefaultPrinter()
		{
			PrinterName name = DefaultPrinterName;

			// Throws when no printer has been registered as the default.
			if (name is null)
			{
				throw new PrinterNotFoundException(StringTable.GetString4());
			}

			return GetPrinter(name);
		}

		public IPrinter GetPrinter(PrinterName name)
		{
			if (name is null)
			{
				throw new ArgumentNullException(StringTable.GetString5());
			}

			IPrinter printer = FindPrinter(name);

			if (printer is null)
			{
				throw PrinterNotFoundException.Create((string)name);
			}

			return printer;
		}

		private IPrinter FindPrinter(PrinterName name)
		{
			lock (_printers)
			{
				// When nothing matches, FirstOrDefault returns a default pair whose Value is null,
				// which GetPrinter turns into PrinterNotFoundException.
				KeyValuePair<PrinterName, IPrinter> entry = _printers.FirstOrDefault(pair => PrinterName.Equals(name, pair.Key));
				return entry.Value;
			}
		}

		private bool ContainsPrinter(PrinterName name)
		{
			return FindPrinter(name) != null;
		}

		private void AddPrinter(PrinterName name, IPrinter printer)
		{
			lock (_printers)
			{
				// The check and the add run under one lock, so two threads cannot both add the
				// same name; the nested lock in FindPrinter is allowed because C# locks are
				// reentrant.
				if (ContainsPrinter(name))
				{
					throw new InvalidOperationException(string.Format(StringTable.GetString6(), name));
				}

				_printers.Add(new KeyValuePair<PrinterName, IPrinter>(name, printer));
			}
		}

		/// <summary>
		/// Returns null when no default has been registered.
		/// </summary>
		PrinterName IPrinterProvider.GetDefaultPrinterName()
		{
			return DefaultPrinterName;
		}
	}
}
