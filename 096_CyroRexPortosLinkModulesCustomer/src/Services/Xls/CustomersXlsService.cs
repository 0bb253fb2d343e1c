/*
 * Imports customer records from an Excel sheet into the server and exports them back to one.
 * Import reads the rows, loads the existing customers and the domestic currency, and feeds every
 * row into a CustomerDeltaCollection that pairs rows with existing customers. It then applies each
 * resulting delta through the customer manager and tallies the outcomes into a batch result.
 * Reporting one stage per step keeps the caller's progress display in sync with the five import
 * stages. Export fetches all customers, orders them by Id and writes one CustomerXlsRow per
 * customer to a worksheet named "data".
 */
using Ganss.Excel;
using CyroRex.Collections.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business.Models;
using CyroRex.Portos.Link.Modules.Customers.Factories;
using CyroRex.Portos.Link.Modules.Customers.Models;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls.Models;
using CyroRex.Portos.Link.Shared;
using CyroRex.Portos.Link.Shared.Helpers;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Customers.Services.Xls;

/// <summary>
/// Holds no state between calls beyond the two injected managers, so one instance can serve
/// repeated imports and exports.
/// </summary>
internal sealed class CustomersXlsService : ICustomersXlsService
{
    private readonly ICurrencyManager currencyManager;
    private readonly ICustomerManager customerManager;

    #region Constructors

    public CustomersXlsService(
        ICurrencyManager currencyManager,
        ICustomerManager customerManager)
    {
        this.currencyManager = currencyManager
            ?? throw new ArgumentNullException(nameof(currencyManager));

        this.customerManager = customerManager
            ?? throw new ArgumentNullException(nameof(customerManager));
    }

    #endregion  // Constructors

    #region ICustomersXlsService Members

    /// <summary>
    /// Validates the path, then hands the shared import pipeline a delegate that maps the file's
    /// rows to CustomerXlsRow objects; progress is checked only inside that overload.
    /// </summary>
    public async Task<IBatchResult> ImportAsync(
        string excelFilePath,
        IProgress<MultiStageProgressUpdate> progress,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(excelFilePath))
        { throw new ArgumentException($"'{nameof(excelFilePath)}' cannot be null or whitespace.", nameof(excelFilePath)); }

        // The delegate is not invoked here; the inner overload runs it on the thread pool after
        // the first stage has been reported.
        return await ImportAsync(() =>
        {
            var excelMapper = new ExcelMapper(excelFilePath);
            return excelMapper.Fetch<CustomerXlsRow>().ToList();

        }, progress, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Imports the customer rows that <paramref name="readRows"/> reads from a file.
    /// </summary>
    internal async Task<IBatchResult> ImportAsync(
        Func<List<CustomerXlsRow>> readRows,
        IProgress<MultiStageProgressUpdate> progress,
        CancellationToken cancellationToken = default)
    {
        if (progress is null)
        { throw new ArgumentNullException(nameof(progress)); }

        var resultBuilder = new BatchResultBuilder();
        // The stage count must match the five ReportNextStage calls below; adding or removing a
        // stage means changing this number too.
        var progressAdapter = new MultiStageProgressUpdateAdapter(5, progress);
        progressAdapter.ReportNextStage("Spracovanie obsahu súboru");
        // Task.Run keeps the synchronous workbook read off the calling thread.
        var partialCustomers = await Task.Run(readRows).ConfigureAwait(false);
        progressAdapter.ReportNextStage("Získavanie existujúcich zákazníckych účtov");
        // All existing customers are loaded and converted to DTOs up front, because the delta
        // collection compares each row against this whole list.
        var existingCustomersResult = await customerManager.GetAllAsync(new CustomerQuery(), cancellationToken).ConfigureAwait(false);
        var existingCustomers = existingCustomersResult.Items.Select(
            i => i.ToDto())
            .ToList();
        progressAdapter.ReportNextStage("Získavanie domácej meny");
        var domesticCurrency = await currencyManager.GetDomesticAsync(cancellationToken).ConfigureAwait(false);
        progressAdapter.ReportNextStage("Analýza súboru");
        // The factory is seeded with the domestic currency label, which it uses when building
        // customers for rows that match none of the existing ones.
        var customerFactory = new CustomerFactory(domesticCurrency.Label);
        var customerDeltaCollection = new CustomerDeltaCollection(customerFactory, existingCustomers);
        var partialCustomersCount = partialCustomers.Count;
        progressAdapter.ReportNextStage("Synchronizácia zákazníckych účtov so serverom", partialCustomersCount);
        // Cancellation is checked here, once before the analysis loop; after that the token only
        // reaches ApplyAsync.
        cancellationToken.ThrowIfCancellationRequested();
        // Any failure while adding a row aborts the whole import before anything is sent to the
        // server. The message carries i + 1 and the total, so a failure at index 2 of 10 rows
        // reports 3 and 10.
        for (int i = 0; i < partialCustomersCount; i++)
        {
            try
            {
                var partialCustomer = partialCustomers[i];
                customerDeltaCollection.Add(partialCustomer);
            }
            catch (Exception exc)
            {
                var message = $"Spracovanie položky číslo {i + 1} z {partialCustomersCount} zlyhalo.";
                throw new InvalidOperationException(message, exc);
            }
        }
        var customerDeltasCount = customerDeltaCollection.Count;
        // Unlike the analysis loop, a failing delta does not stop the import: it becomes a warning
        // and the next delta is still applied.
        for (int i = 0; i < customerDeltasCount; i++)
        {
            var delta = customerDeltaCollection[i];
            try
            {
                await delta.ApplyAsync(customerManager, cancellationToken).ConfigureAwait(false);
                // The state is read after ApplyAsync succeeds, so only deltas that were applied
                // are counted as created, updated or deleted.
                switch (delta.State)
                {
                    case Business.Models.Synchronization.DeltaState.Creation:
                        resultBuilder.AddCreated();
                        break;
                    case Business.Models.Synchronization.DeltaState.Update:
                        resultBuilder.AddUpdated();
                        break;
                    case Business.Models.Synchronization.DeltaState.Deletion:
                        resultBuilder.AddDeleted();
                        break;
                    case Business.Models.Synchronization.DeltaState.None:
                        break;
                    default:
                        // Because this throw sits inside the try, an unknown state also ends up as
                        // a warning rather than escaping.
                        throw new NotImplementedException();
                }

            }
            catch (Exception exc)
            {
                // RowNumber is the 1-based position in the delta collection, counted over deltas
                // rather than over the rows read from the file.
                var warning = new BatchResultWarning(
                    $"Synchronizovanie položky číslo {i + 1} z {customerDeltasCount} so serverom zlyhalo: {exc.FlattenErrorMessageFromInnerExceptions()}")
                {
                    RowNumber = i + 1,
                    StageName = "Synchronizácia zákazníckych účtov",
                };
                resultBuilder.AddWarning(warning);
            }
            // Progress advances once per delta, including deltas that failed and became warnings.
            progressAdapter.ReportStageProgress();
        }

        return resultBuilder.Build();
    }

    /// <summary>
    /// Uses a two-stage progress: fetching the customers, then writing the file.
    /// </summary>
    public async Task ExportAsync(
        string excelFilePath,
        IProgress<ProgressUpdate> progress,
        CancellationToken cancellationToken = default)
    {
        if (progress is null)
        { throw new ArgumentNullException(nameof(progress)); }

        var progressAdapter = new MultiStageProgressUpdateAdapter(2, progress);
        progressAdapter.ReportNextStage("Získavam zákaznícke účty zo serveru");
        var customersRequest = await customerManager.GetAllAsync(new(), cancellationToken).ConfigureAwait(false);
        // Sorting by Id gives a stable row order from one export to the next.
        var customers = customersRequest.Items.OrderBy(i => i.Id).Select(i => CustomerXlsRow.Create(i)).ToReadOnlyCollection();
        progressAdapter.ReportNextStage("Exportujem zákaznícke účty do XLS súboru");
        // The target is deleted first, so the export always starts from an empty file.
        FileHelper.DeleteFileIfExists(excelFilePath);
        // The format follows the extension, case-insensitively. "Customers.XLSX" gives true, while
        // "customers.xls" or any other extension gives false.
        var isXlsx = Path.GetExtension(excelFilePath).ToLowerInvariant() == ".xlsx";
        await new ExcelMapper().SaveAsync(excelFilePath, customers, "data", isXlsx).ConfigureAwait(false);
    }

    #endregion  // ICustomersXlsService Members
}
