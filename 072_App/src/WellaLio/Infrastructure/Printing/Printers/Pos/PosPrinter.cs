/*
 * Connects POS printer operations to a record repository: drawer opening and status queries go
 * straight to the repository, and each printed document is serialized to bytes and stored as a
 * timestamped record instead of being sent to a device here. ESC/POS options derived from the
 * settings are built once in the constructor and reused for every formatter. CreateFormatter
 * produces the writer whose output later reaches ExecuteAsync as a PrintDocument.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Receipts.Printing;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Printing;
using WellaLio.Core.Services;
using WellaLio.Core.Validation;
using WellaLio.Core.Validation.Extensions;
using WellaLio.Infrastructure.Printing.Configuration;
using App.Serialization;
using PrintingOptions = WellaLio.Core.Printing.PrintingOptions;
using PrintDocument = App.Receipts.Printing.PrintDocument;

namespace WellaLio.Infrastructure.Printing.Printers.Pos
{
  public class PosPrinter : PrinterBase
  {
    private readonly EscPosOptions pdfPrintingOptions;
    private readonly PosPrinterSettings settings;
    private readonly IRecordRepository recordRepository;
    private readonly IDateTimeProvider dateTimeProvider;
    private readonly CultureInfo cultureInfo;

    public PosPrinter(CultureInfo cultureInfo, PosPrinterSettings settings,
      IRecordRepository recordRepository, IDateTimeProvider dateTimeProvider)
      : base(settings)
    {
      this.cultureInfo = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
      this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));
      this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
      this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
      pdfPrintingOptions = EscPosOptions.FromSettings(settings);
    }

    public override PrinterName Name => PrinterName.Pos;

    public override async Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
    {
      // A null pin falls back to the drawer pin from the printer settings.
      DrawerPin drawerPin = pin ?? settings.Drawer.Pin;

      // The drawer counts as opened only when the storage reports the printer ready.
      return new OpenDrawerResult(await recordRepository.OpenDrawerAsync(drawerPin, cancellationToken).ConfigureAwait(false) == PrinterStatus.Ready);
    }

    public override Task<PrinterStatus> GetStatusAsync(CancellationToken cancellationToken)
    {
      return recordRepository.GetPrinterStatusAsync(cancellationToken);
    }

    internal override ITextPrinter CreateFormatter(PrintingOptions options)
    {
      EscPosOptions printingOptions;
      // Empty options reuse the shared defaults directly; otherwise the overrides go onto a deep
      // copy, so the field reused by later jobs is not changed.
      if (options.GetIsEmpty())
      {
        printingOptions = pdfPrintingOptions;
      }
      else
      {
        PosPrintingOptions resolvedOptions = PosPrintingOptions.CreateFrom(options);
        printingOptions = pdfPrintingOptions.DeepClone();
        printingOptions.ApplyOverrides(resolvedOptions);
      }

      return new EscPosReceiptWriter(cultureInfo, printingOptions);
    }

    internal override async Task<PrintResult> ExecuteAsync(PrintDocument printingDocument,
      CancellationToken cancellationToken)
    {
      if (printingDocument == null)
        throw new ArgumentNullException(nameof(printingDocument));

      // The timestamp is taken before serialization, so it marks when the job was handed over, not
      // when storage finished.
      DateTimeOffset registeredAt = await dateTimeProvider.GetNowAsync(cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      PrintRecord printRecord;

      using (var documentStream = new MemoryStream())
      {
        // The whole document is buffered in memory and its bytes copied into the record; a
        // PdfDocumentWriter used here a second time would throw.
        printingDocument.Write(documentStream);

        printRecord = new PrintRecord(registeredAt, documentStream.ToArray());
      }

      await recordRepository.InsertAsync(printRecord, cancellationToken);

      // Success is reported once the insert completes; repository failures surface as exceptions
      // rather than a false result.
      return new PrintResult(true);
    }
  }
}
