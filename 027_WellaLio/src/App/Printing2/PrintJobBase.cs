/*
 * Carries out the driver's print step in a fixed order: it may open the cash drawer, reads the
 * current time, serializes the document into a record and sends that record to the repository.
 * After that, the subclass's own print runs. The subclass's result replaces the repository's
 * result unless the subclass returns null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using WellaLio;
using WellaLio.Core.Services;

using App.Device;
using App.Printing;
using App.ValidationRules;
using Conversions;
using App.Serialization;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IRecordRepository = App.ValidationRules.IRecordRepository;
using PrintDocument = Conversions.PrintDocument;

namespace App.Printing2;

internal abstract class PrintJobBase : PrinterDriverBase
{
    private readonly IRecordRepository printer;
    private readonly IDateTimeProvider dateTimeProvider;
    private readonly bool enableAutoOpenDrawer;
   
    /// <summary>
    /// Subclass hook that runs after the record has been sent to the repository. Returning null
    /// keeps the repository's result.
    /// </summary>
    protected abstract Task<PrintResult?> PrintCoreAsync(PrintDocument pdf, CancellationToken cancellationToken);

    protected PrintJobBase(IRecordRepository printer, IDateTimeProvider dateTimeProvider)
    {
        this.printer = printer ?? throw new ArgumentNullException(nameof(printer));
        this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
    }

    protected sealed override async Task<PrintResult> PrintCoreAsync(PrintDocument pdf, PrintingOptions options, CancellationToken cancellationToken)
    {
        if (pdf == null)
            throw new ArgumentNullException(nameof(pdf));

        if (options == null)
            throw new ArgumentNullException(nameof(options));

        // A per-call OpenDrawer value of true or false takes precedence, and the auto-open setting
        // decides only when it is null. The drawer opens before anything is recorded or printed.
        if (PosPrintingOptions.CreateFrom(options).OpenDrawer ?? IsAutoOpenDrawerEnabled)
        {
            await OpenDrawerAsync(null, cancellationToken).ConfigureAwait(false);
        }

        var now = await dateTimeProvider.GetNowAsync(cancellationToken)
                                        .ConfigureAwait(false);

        var receipt = await pdf.ToPrintRecordAsync(now, cancellationToken)
                               .ConfigureAwait(false);

        var result = await printer.PrintAsync(receipt, cancellationToken)
                                  .ConfigureAwait(false);

        var printResult = result;

        // This resolves to the two-argument abstract overload, not this sealed override, so it
        // does not recurse.
        result = await this.PrintCoreAsync(pdf, cancellationToken).ConfigureAwait(false)
              ?? printResult;
        
        return result;
    }

    protected virtual bool IsAutoOpenDrawerEnabled => enableAutoOpenDrawer;
}
