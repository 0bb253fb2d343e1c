/*
 * Base for printer drivers. Public PrintAsync rejects null arguments and any document whose media
 * type is not in the subclass's SupportedMediaTypes, then hands off to PrintCoreAsync. An
 * unsupported type throws ArgumentException before subclass code runs, so PrintCoreAsync only sees
 * accepted types. Status, drawer and close stay abstract.
 */
using Conversions;
using Messages;
using WellaLio;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IPrinter = Conversions.IPrinter;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing
{
	internal abstract class PrinterDriverBase : IPrinter
	{
		protected abstract IReadOnlyCollection<string> SupportedMediaTypes { get; }

		protected abstract Task<PrintResult> PrintCoreAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken);

		public abstract Task<PrinterStatusInfo> GetPrinterStatusAsync(CancellationToken cancellationToken);

		public abstract Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken);

		public abstract Task CloseAsync(CancellationToken cancellationToken);

		/// <summary>
		/// Not async: validation exceptions are thrown straight to the caller at call time, and the
		/// subclass task is returned unwrapped.
		/// </summary>
		public Task<PrintResult> PrintAsync(PrintDocument document, PrintingOptions options, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (document == null)
			{
				throw new ArgumentNullException(Strings.KR());
			}
			if (options == null)
			{
				throw new ArgumentNullException(Strings.fx());
			}
			EnsureSupportedMediaType(document);
			return PrintCoreAsync(document, options, cancellationToken);
		}

		private void EnsureSupportedMediaType(PrintDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(Strings.KR());
			}
			// The property is read once, so the membership check and the error text use the same
			// collection.
			IReadOnlyCollection<string> readOnlyCollection = SupportedMediaTypes;
			// Contains uses the collection's own lookup when it has one, otherwise default string
			// equality, which is ordinal and case-sensitive.
			if (!readOnlyCollection.Contains(document.MediaType))
			{
				// The message names the rejected type and joins every supported type with a
				// separator, so the caller sees what would have been accepted.
				throw new ArgumentException($"{Strings.tb()}{document.MediaType}{Strings.tC()}{Strings.tc()}{string.Join(Strings.cf(), readOnlyCollection)}{Strings.af()}", Strings.KR());
			}
		}
	}
}
