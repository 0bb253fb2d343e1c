/*
 * Writes sale data to semicolon-separated CSV files in two shapes: one row per ticket item, or
 * entries from a PluSalesCollection seeded with every PLU and fed each ticket. Both paths throw on
 * null tickets, do nothing for an empty collection, and end in WriteToCsv.
 */
namespace CyroRex.Portos.Link.Modules.Sale.Services.CSV
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using CsvHelper;
	using CsvHelper.Configuration;
	using CyroRex.Portos.Core.Models;
	using CyroRex.Portos.Core.Models.Queries;
	using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV;
	using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models;
	using CyroRex.PrismWpfApp.Abstractions.Configuration;
	using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

	internal sealed class CsvExportService : ICsvExportService, ITicketSalesExportService, IPluSalesExportService
	{
		private readonly IPluManager pluManager;
		private readonly IReadOnlyAppSettings appSettings;

		public CsvExportService(IReadOnlyAppSettings appSettings, IPluManager pluManager)
		{
			this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
			this.pluManager = pluManager ?? throw new ArgumentNullException(nameof(pluManager));
		}

		public async Task ExportPlusAsync(string filePath, IReadOnlyCollection<Ticket> tickets, CancellationToken cancellationToken)
		{
			if (tickets is null)
			{
				throw new ArgumentNullException(nameof(tickets));
			}

			if (tickets.Count == 0)
			{
				return;
			}

			// Every PLU is fetched with an empty PluQuery before any ticket is added; the result
			// is sorted by stock name then code, and that ordering is evaluated lazily while the
			// file is being written.
			var csvEntries = new PluSalesCollection((await pluManager.GetAllAsync(new PluQuery(), cancellationToken).ConfigureAwait(false)).Items);

			foreach (var ticket in tickets)
			{
				csvEntries.Add(ticket);
			}

			var orderedEntries = csvEntries.OrderBy(i => i.StockName).ThenBy(i => i.Code);

			this.WriteToCsv(filePath, orderedEntries);
		}

		public Task ExportTicketsAsync(string filePath, IReadOnlyCollection<Ticket> tickets, CancellationToken cancellationToken)
		{
			// The token is passed only to Task.Run, so it can stop the work from starting but is
			// not checked once the export runs.
			return Task.Run(() => this.ExportTickets(filePath, tickets), cancellationToken);
		}

		private void ExportTickets(string filePath, IReadOnlyCollection<Ticket> tickets)
		{
			if (tickets is null)
			{
				throw new ArgumentNullException(nameof(tickets));
			}

			if (tickets.Count == 0)
			{
				return;
			}
			
			// ToArray builds every entry before the file is opened, so a ticket that fails to
			// convert throws before any existing file is overwritten.
			var csvEntries = tickets.SelectMany(t => t.ToCsvEntries()).ToArray();

			this.WriteToCsv(filePath, csvEntries);
		}

		private void WriteToCsv<T>(string filePath, IEnumerable<T> entries)
		{
			if (entries is null)
			{
				throw new ArgumentNullException(nameof(entries));
			}

			var config = new CsvConfiguration(this.appSettings.GetCultureInfo())
			{
				Delimiter = ";",
				Encoding = System.Text.Encoding.UTF8
			};

			// StreamWriter creates or overwrites the file at filePath; the using blocks dispose
			// both writers even when writing throws.
			using (var streamWriter = new StreamWriter(filePath))
			using (var csvWriter = new CsvWriter(streamWriter, config))
			{
				csvWriter.WriteRecords(entries);
				csvWriter.Flush();
			}
		}
	}
}
