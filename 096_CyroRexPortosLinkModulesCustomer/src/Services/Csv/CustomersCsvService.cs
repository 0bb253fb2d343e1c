using CsvHelper;
using CsvHelper.Configuration;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Customers.Factories;
using CyroRex.Portos.Link.Modules.Customers.Models;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls.Models;
using CyroRex.Portos.Link.Shared;
using CyroRex.Portos.Link.Shared.Helpers;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Customers.Services.Csv;

/// <summary>
/// Imports and exports customer accounts through CSV files (TSV for the .tsv extension), one row per
/// account with the columns of the Excel rows.
/// </summary>
internal sealed class CustomersCsvService : ICustomersCsvService
{
    private readonly ICurrencyManager currencyManager;
    private readonly ICustomerManager customerManager;

    public CustomersCsvService(ICurrencyManager currencyManager, ICustomerManager customerManager)
    {
        this.currencyManager = currencyManager ?? throw new ArgumentNullException(nameof(currencyManager));
        this.customerManager = customerManager ?? throw new ArgumentNullException(nameof(customerManager));
    }

    /// <summary>
    /// ".tsv" in any letter case gives tab, anything else semicolon ("a.TSV" is tab-separated,
    /// "a.csv" semicolon). The null handlers stop CsvHelper throwing on mismatched headers or
    /// missing fields.
    /// </summary>
    private static CsvConfiguration CreateConfiguration(string filePath) => new(CultureInfo.InvariantCulture)
    {
        Delimiter = Path.GetExtension(filePath).Equals(".tsv", StringComparison.OrdinalIgnoreCase) ? "\t" : ";",
        Encoding = Encoding.UTF8,
        HeaderValidated = null,
        MissingFieldFound = null,
    };

    public async Task<IBatchResult> ImportAsync(string filePath, IProgress<MultiStageProgressUpdate> progress, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        { throw new ArgumentException($"'{nameof(filePath)}' cannot be null or whitespace.", nameof(filePath)); }
        // The rows go through the same analysis and synchronisation as the Excel import.
        return await new CustomersXlsService(currencyManager, customerManager).ImportAsync(() =>
        {
            // The readers live only inside the callback. GetRecords is lazy, so ToList must read
            // all rows before the file closes.
            using var reader = new StreamReader(filePath, Encoding.UTF8);
            using var csvReader = new CsvReader(reader, CreateConfiguration(filePath));
            csvReader.Context.RegisterClassMap<ExcelColumnClassMap<CustomerXlsRow>>();
            return csvReader.GetRecords<CustomerXlsRow>().ToList();
        }, progress, cancellationToken).ConfigureAwait(false);
    }

    public async Task ExportAsync(string filePath, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken = default)
    {
        if (progress is null)
        { throw new ArgumentNullException(nameof(progress)); }

        // Two stages: fetching the accounts from the server, then writing the file.
        var progressAdapter = new MultiStageProgressUpdateAdapter(2, progress);
        progressAdapter.ReportNextStage("Získavam zákaznícke účty zo serveru");
        var customersResult = await customerManager.GetAllAsync(new(), cancellationToken).ConfigureAwait(false);
        // Sorted by id so that repeated exports list rows in the same order; materialised before
        // the file is touched.
        var customers = customersResult.Items.OrderBy(i => i.Id).Select(i => CustomerXlsRow.Create(i)).ToReadOnlyCollection();
        progressAdapter.ReportNextStage("Exportujem zákaznícke účty do CSV súboru");
        // Runs after the server fetch, so a failed fetch leaves an existing file in place.
        FileHelper.DeleteFileIfExists(filePath);
        // Encoding.UTF8 makes the writer emit a byte order mark at the start of the file.
        using var writer = new StreamWriter(filePath, false, Encoding.UTF8);
        using var csvWriter = new CsvWriter(writer, CreateConfiguration(filePath));
        csvWriter.Context.RegisterClassMap<ExcelColumnClassMap<CustomerXlsRow>>();
        csvWriter.WriteRecords(customers);
    }
}
