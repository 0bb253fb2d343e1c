/*
 * Backs the stock item movement screen, where the user picks a stock-item PLU, a date range and
 * transfer types, then exports statistics to an Excel file. Export builds options from the current
 * state, asks for a target file and opens a cancellable progress activity. It then computes the
 * stats through the factory and writes them through the export service, both on worker threads,
 * and reports success, cancellation or failure. Arriving at the view resets the range to
 * yesterday, and leaving it clears the type selection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Link.Modules.Shared.Controls;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;
using CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;
using CyroRex.Portos.Link.Modules.StockItemStats.Services.Export;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Commands;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.StockItemStats.ViewModels;

internal sealed class StockItemStatsViewModel : JournalNavigationActiveAwareViewModelBase, IStockItemStatsViewModel, ISupportTitle
{
    private IPlu? plu;
    private DateTime dateTimeFrom;
    private DateTime dateTimeTo;

    private readonly ILogger logger;
    private readonly IInteractionService interactionService;
    private readonly IFileInteractionService fileInteractionService;
    private readonly IStockItemStatsFactory statsFactory;
    private readonly IStockItemStatsExportService statsExportService;
    private readonly ILinkInteractionService linkInteractionService;

    public StockItemStatsViewModel(
        ILoggerFactory loggerFactory,
        IInteractionService interactionService,
        IFileInteractionService fileInteractionService,
        IStockItemStatsFactory statsFactory,
        IStockItemStatsExportService statsExportService,
        ILinkInteractionService linkInteractionService
    )
    {
        ArgumentNullException.ThrowIfNull(loggerFactory, nameof(loggerFactory));

        this.logger = loggerFactory.CreateLogger<StockItemStatsViewModel>();
        this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
        this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
        this.statsFactory = statsFactory ?? throw new ArgumentNullException(nameof(statsFactory));
        this.statsExportService = statsExportService ?? throw new ArgumentNullException(nameof(statsExportService));
        this.linkInteractionService = linkInteractionService ?? throw new ArgumentNullException(nameof(linkInteractionService));

        // The type selector starts with no items; its selection is read at export time.
        this.StockTransferTypes = new StockTransferTypeMultiSelector([]);

        this.OpenPluSearchDialogCommand = new DelegateCommand(this.OnOpenPluSearchDialog);
        this.ClearSelectedPluCommand = new DelegateCommand(this.OnClearSelectedPlu);
        // ObservesProperty re-evaluates CanExportStatsToXls whenever Plu raises a change, so
        // export is enabled once a PLU is chosen and disabled after it is cleared.
        this.ExportStatsToXlsCommand = new DelegateCommand(this.OnExportStatsToXls, this.CanExportStatsToXls).ObservesProperty(() => this.Plu);
    }

    public IPlu? Plu
    {
        get => this.plu;
        set => this.SetProperty(ref this.plu, value);
    }

    public DateTime DateTimeFrom
    {
        get => this.dateTimeFrom;
        set => this.SetProperty(ref this.dateTimeFrom, value);
    }

    public DateTime DateTimeTo
    {
        get => this.dateTimeTo;
        set => this.SetProperty(ref this.dateTimeTo, value);
    }

    public IStockTransferTypeMultiSelector StockTransferTypes { get; }

    public ICommand OpenPluSearchDialogCommand { get; }

    public ICommand ClearSelectedPluCommand { get; }

    public ICommand ExportStatsToXlsCommand { get; }

    public string Title => "Pohyby na skladovej karte";

    private async void OnOpenPluSearchDialog()
    {
        var options = new PluSelectDialogOptions()
        {
            PluType = PluType.StockItem
        };

        // ConfigureAwait(true) resumes on the calling UI context, so setting Plu raises its change
        // notification there.
        IPlu? pluResult = await this.linkInteractionService.RaisePluSelectDialogAsync(options).ConfigureAwait(true);

        // A null result means no PLU was picked, and the previous selection is kept.
        if (pluResult != null)
        {
            this.Plu = pluResult;
        }
    }

    private void OnClearSelectedPlu()
    {
        this.Plu = null;
    }

    private async void OnExportStatsToXls()
    {
        // Repeats the CanExportStatsToXls check, so the builder always receives a non-null PLU.
        if (this.Plu is not null)
        {
            var opts = new StockItemStatsOptionsBuilder(this.Plu)
                .SetDateFrom(this.DateTimeFrom)
                .SetDateTo(this.DateTimeTo)
                .SetTypes(this.StockTransferTypes.GetSelectedItems())
                .Build();

            // For code 1058 in stock S01 the name becomes
            // pohyby-skladovej-karty-1058-S01-<from>-<to>.xlsx, each date as 12 digits in
            // yyMMddHHmmss; a null date leaves an empty segment between hyphens.
            var saveFileOptions = new SaveFileDialogOptions("Zvoľte Excel súbor pre export pohybov skladovej karty")
            {
                OverwritePrompt = true,
                FileName = $"pohyby-skladovej-karty-{opts.Plu.Code}-{opts.Plu.StockName}-{opts.DateFrom?.ToString("yyMMddHHmmss")}-{opts.DateTo?.ToString("yyMMddHHmmss")}.xlsx"
            }.AddXlsxExtensionFilter();

            // Cancelling the save dialog returns before any progress activity is opened.
            if (!this.fileInteractionService.RaiseSaveFileDialog(saveFileOptions, out var filePath))
            {
                return;
            }

            // The source is handed to the progress activity, and its token goes to both worker
            // steps, so cancelling it stops whichever step is running or keeps the next one from
            // starting.
            var activityCancellationSource = new CancellationTokenSource();
            var cancellationToken = activityCancellationSource.Token;

            var activityOptions = new ActivityOptions("Štatistiky pohybov skladovej karty sa exportujú", activityCancellationSource);
            var activityToken = await this.interactionService.RaiseProgressActivityAsync(activityOptions).ConfigureAwait(true);

            try
            {
                // Task.Run keeps the calculation off the UI thread while progress flows through
                // the activity; resuming on the UI context keeps the activity and snackbar calls
                // there.
                IStockItemStats stockItemStats = await Task.Run(
                        () => this.statsFactory.GetStockItemStatsAsync(opts, activityToken.Progress, cancellationToken),
                        cancellationToken
                    )
                    .ConfigureAwait(true);

                await Task.Run(() => this.statsExportService.ExportStatsAsync(stockItemStats, filePath, cancellationToken), cancellationToken)
                          .ConfigureAwait(true);

                // Every branch ends the activity before reporting, so the progress indicator never
                // stays open.
                activityToken.TerminateActivity();

                // The snackbar is not awaited and offers an action that opens the exported file.
                this.interactionService.RaiseSnackbarAsync(SnackbarOptions.WithFileOpenAction("Export pohybov skladovej karty bol úspešne dokončený.", filePath, "Otvoriť"));
            }
            catch (OperationCanceledException)
            {
                // This handler comes before the general one, so cancellation from either step is
                // logged as information rather than as an error.
                this.logger.LogInformation("Stock item stats export was canceled by user.");

                activityToken.TerminateActivity();
                this.interactionService.RaiseSnackbarAsync("Export štatistiky bol preušený.");
            }
            catch (Exception exc)
            {
                // Any other failure ends the activity, logs the exception and shows a notification
                // that carries it.
                activityToken.TerminateActivity();

                this.logger.LogError(exc, "Export štatistiky pohybov skladovej karty zlyhal");

                var notificationOptions = new NotificationOptions("Export štatistiky pohybov skladovej karty zlyhal", exc);
                this.interactionService.RaiseNotificationAsync(notificationOptions);
            }
        }
    }

    private bool CanExportStatsToXls()
    {
        return this.Plu is not null;
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        base.OnNavigatedTo(navigationContext);

        // Date drops the time part, so the range covers all of yesterday: from yesterday's
        // midnight to one tick before today's midnight, i.e. 23:59:59.9999999.
        var dateTimeNow = DateTime.Now.Date;

        this.DateTimeFrom = dateTimeNow.AddDays(-1);
        this.DateTimeTo = dateTimeNow.AddTicks(-1);
    }

    public override void OnNavigatedFrom(NavigationContext navigationContext)
    {
        base.OnNavigatedFrom(navigationContext);

        // Only the type selection is cleared; Plu stays selected for the next visit, while the
        // dates are reset on arrival.
        this.StockTransferTypes.ClearSelection();
    }
}
