using CsvHelper;
using CsvHelper.Configuration;
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Common.Helpers;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Customers.Csv.Services
{
    /// <summary>
    /// Customer accounts in CSV files, one row per account with the columns of the Excel rows. An
    /// imported account whose card number the server knows is updated, any other is created.
    /// </summary>
    public class CustomerCsvService : ICustomerCsvService
    {
        private readonly CustomerApiClient customerService;
        private readonly ICurrencyService currencyService;

        public CustomerCsvService(PortosClient apiClient, ICurrencyService currencyService)
        {
            if (apiClient is null)
                throw new ArgumentNullException(nameof(apiClient));

            this.customerService = apiClient.Customers;
            this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
        }

        public async Task<ICustomerCsvImportResult> ImportFromCsvAsync(string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (progress is null) { throw new ArgumentNullException(nameof(progress)); }

            // The file is read on a pool thread. The token only prevents the read from starting;
            // it does not stop one already running.
            var rows = await Task.Run(() => ReadCsvFile(csvFilePath, separatorChar), cancellationToken).ConfigureAwait(false);

            string domesticCurrency = await currencyService.GetDomesticCurrencyLabel(cancellationToken).ConfigureAwait(false);
            // The domestic currency label is fetched once and used for every row.
            var customers = rows.Select(i => i.AsCustomer(domesticCurrency)).ToList();

            // A card number occurring twice in the file aborts the import before any account is
            // created or updated.
            var duplicateItem = customers.Duplicates(c => c.CardId).FirstOrDefault();
            if (duplicateItem != null)
            {
                throw new InvalidOperationException($"Bolo nájdených viacero zákazníckych účtov s číslom karty '{duplicateItem.Key}'");
            }

            var existingCustomers = await customerService.GetAll(cancellationToken).ConfigureAwait(false);
            // The existing card numbers are fetched once before the loop. A number repeated on the
            // server collapses into one entry.
            var existingCardIds = new HashSet<string>(existingCustomers.Items.Select(i => i.CardId));

            var result = new CustomerCsvImportResult();
            for (int i = 0; i < customers.Count; i++)
            {
                // Cancellation is checked between accounts. Accounts already sent stay created or
                // updated.
                cancellationToken.ThrowIfCancellationRequested();
                // Progress is reported before each account, so the last report is n-1 of n. An
                // empty file reports nothing and returns zero counts.
                progress.Report(ProgressValue.Create(i, customers.Count));

                Customer customer = customers[i];
                var customerDto = CustomerDto.Create(customer);

                // The card number decides the operation: a known one updates that account, any
                // other creates a new one.
                if (existingCardIds.Contains(customer.CardId))
                {
                    await customerService.Update(customer.CardId, customerDto, cancellationToken).ConfigureAwait(false);
                    result.UpdatedCustomersCount++;
                }
                else
                {
                    await customerService.Create(customerDto, cancellationToken).ConfigureAwait(false);
                    result.CreatedCustomersCount++;
                }
            }

            return result;
        }

        public async Task ExportToCsvAsync(string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (progress is null) { throw new ArgumentNullException(nameof(progress)); }

            // Export reports two steps, fetching the accounts and then writing the file.
            progress.Report(ProgressValue.Create(0, 2));
            var customers = await customerService.GetAll(cancellationToken).ConfigureAwait(false);

            progress.Report(ProgressValue.Create(1, 2));
            var rows = customers.Items.Select(i => CustomerXlsRow.FromCustomer(i.ToModel())).ToList();
            await Task.Run(() => WriteCsvFile(csvFilePath, separatorChar, rows), cancellationToken).ConfigureAwait(false);
        }

        private static IReadOnlyList<CustomerXlsRow> ReadCsvFile(string csvFilePath, char separatorChar)
        {
            if (string.IsNullOrWhiteSpace(csvFilePath)) { throw new ArgumentException("Invalid CSV file path.", nameof(csvFilePath)); }

            using (var streamReader = new StreamReader(csvFilePath, Encoding.UTF8))
            using (var csvReader = new CsvReader(streamReader, CreateConfiguration(separatorChar)))
            {
                try
                {
                    // GetRecords is lazy, so ToList forces the whole read while the reader is
                    // still open.
                    return csvReader.GetRecords<CustomerXlsRow>().ToList();
                }
                catch (Exception ex)
                {
                    // Any parse or read error is wrapped with a message telling the user to check
                    // the file content and the separator.
                    throw new InvalidOperationException("Údaje zo súboru sa nepodarilo prečítať. Overte obsah súboru a použitý oddeľovací znak.", ex);
                }
            }
        }

        private static void WriteCsvFile(string csvFilePath, char separatorChar, IEnumerable<CustomerXlsRow> rows)
        {
            if (string.IsNullOrWhiteSpace(csvFilePath)) { throw new ArgumentException("Invalid CSV file path.", nameof(csvFilePath)); }

            // Any existing file at the path is removed before writing.
            FileHelper.DeleteFileIfExists(csvFilePath);

            using (var streamWriter = new StreamWriter(csvFilePath, false, Encoding.UTF8))
            using (var csvWriter = new CsvWriter(streamWriter, CreateConfiguration(separatorChar)))
            {
                csvWriter.WriteRecords(rows);
            }
        }

        /// <summary>
        /// The invariant culture makes numbers and dates read and write the same on every machine
        /// locale. Missing fields and headers are not errors: such columns keep their defaults.
        /// </summary>
        private static CsvConfiguration CreateConfiguration(char delimiter)
        {
            return new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = true,
                IgnoreBlankLines = true,
                MissingFieldFound = (fields, index, context) => { },
                HeaderValidated = null,
                Delimiter = delimiter.ToString()
            };
        }
    }
}
