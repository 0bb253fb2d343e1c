/*
 * Groups the context, printer settings and document builder used by one print run into an
 * immutable holder. All three are required, so a null argument throws ArgumentNullException at
 * construction.
 */
using System;

using WellaLio.Infrastructure.Printing.Configuration;

namespace EscPosRendering
{
	internal class PrintSession<TContext, TWriter>
		where TContext : class
		where TWriter : IStreamWriter
	{
		private readonly TContext _context;
		private readonly PrinterSettings _printerSettings;
		private readonly IDocumentPrinter<TWriter> _builder;

		public PrintSession(TContext context, PrinterSettings printerSettings, IDocumentPrinter<TWriter> builder)
		{
			this._context = context ?? throw new ArgumentNullException(nameof(context));

			_printerSettings = printerSettings ?? throw new ArgumentNullException(nameof(printerSettings));
			_builder = builder ?? throw new ArgumentNullException(nameof(builder));
		}

		public TContext Context => _context;

		public PrinterSettings Settings => _printerSettings;

		public IDocumentPrinter<TWriter> Builder => _builder;
	}
}
