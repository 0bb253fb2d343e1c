/*
 * Exports filtered sales to a semicolon-separated CSV file in two shapes: one row per receipt
 * item, or one row per merged PLU sales total. Both exports first fetch the filtered closed
 * tickets and return before touching the file when none match, so no file is created or
 * overwritten. The PLU export also loads all PLUs to look up extra codes, aggregates through
 * PluSalesCollection, then sorts by stock name and code. The culture taken from app settings
 * decides how numbers and dates are formatted in the written file.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.API.Core.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Extensions;
using CyroRex.mPOS.ApiClient;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Collections.Extensions;
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV
{
    public class CsvExportService : ITicketSalesExportService, IPluSalesExportService
    {
        private readonly TicketApiClient ticketsService;
        private readonly PluApiClient pluService;
        /// <summary>
        /// Resolved once in the constructor, so every export from this instance formats values with
        /// the same culture.
        /// </summary>
        private readonly CultureInfo cultureInfo;

        public CsvExportService(IAppSettings appSettings, PortosClient apiClient)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException(nameof(appSettings));
            }

            if (apiClient == null)
            {
                throw new ArgumentNullException(nameof(apiClient));
            }

            cultureInfo = CultureInfo.CreateSpecificCulture(appSettings.Culture);
            ticketsService = apiClient.Tickets;
            pluService = apiClient.Plus;
        }

        public async Task ExportPlusAsync(string filePath, SaleExportFilter filter, CancellationToken cancellationToken)
        {
            IList<Ticket> tickets = await filter.GetAllTickets(ticketsService, cancellationToken).ConfigureAwait(false);
            // An empty result leaves any existing file at filePath untouched.
            if (tickets.Count == 0) return;

            // The full PLU list is fetched only after tickets were found, and only to supply the
            // extra codes for each row.
            IReadOnlyCollection<Plu> plus = (await pluService.GetAll(cancellationToken).ConfigureAwait(false)).Items
                .Select(i => i.ToModel())
                .ToReadOnlyCollection();

            var sales = new PluSalesCollection(plus);
            foreach (Ticket ticket in tickets)
            {
                sales.Add(ticket);
            }

            // Rows are sorted by stock name first and then by code. Rows with the same stock name
            // therefore appear grouped and ordered by code.
            IOrderedEnumerable<PluSalesItem> output = sales
                .OrderBy(i => i.StockName)
                .ThenBy(i => i.Code);

            WriteToCsv(filePath, output);
        }

        public async Task ExportTicketsAsync(string filePath, SaleExportFilter filter, CancellationToken cancellationToken)
        {
            IList<Ticket> tickets = await filter.GetAllTickets(ticketsService, cancellationToken).ConfigureAwait(false);
            if (tickets.Count == 0) return;

            // ToArray forces the lazy ToCsvEntries iterators here, so binding errors such as an
            // open ticket or an unsupported payment type are thrown before WriteToCsv creates the
            // file.
            TicketCsvEntry[] entries = tickets
                .SelectMany(t => t.ToCsvEntries())
                .ToArray();

            WriteToCsv(filePath, entries);
        }

        private void WriteToCsv<T>(string filePath, IEnumerable<T> entries)
        {
            if (entries == null)
            {
                throw new ArgumentNullException(nameof(entries));
            }

            // The delimiter is fixed to a semicolon whatever the culture's list separator is; the
            // culture still controls decimal separators and date formats.
            var configuration = new CsvConfiguration(cultureInfo) { Delimiter = ";", Encoding = System.Text.Encoding.UTF8 };
            // Opening the StreamWriter with just a path overwrites any existing file. The writer
            // and CsvWriter are disposed together at the end of the block.
            using (var streamWriter = new StreamWriter(filePath))
            using (var csvWriter = new CsvWriter(streamWriter, configuration))
            {
                csvWriter.WriteRecords(entries);
                // Pushes buffered records to the stream before the writers are disposed.
                csvWriter.Flush();
            }
        }
    }
}
