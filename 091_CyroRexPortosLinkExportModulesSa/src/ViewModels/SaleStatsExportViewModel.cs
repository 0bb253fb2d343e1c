/*
 * View model behind the sale stats export screen. On first navigation it loads the active fiscals
 * once. The user then picks a date range, which defaults to yesterday, along with fiscals and
 * stock transfer types. The export command turns these selections into SaleStatsOptions, asks for
 * a target .xlsx path, shows a cancellable progress activity, builds the stats with the factory
 * and writes them with the export service. Success offers to open the file, cancellation shows a
 * short message, and any other failure is logged and shown with its inner exception messages.
 */
using CyroRex.Collections.Extensions;
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.SaleStats.Services;
using CyroRex.Portos.Link.ExportModules.SaleStats.Services.Export;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using Prism.Commands;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.ViewModels;

/// <summary>
/// Pairs a selectable value with the text shown for it in the view.
/// </summary>
abstract internal class SelectionOption<T>
{
    public SelectionOption(T value, string description)
    {
        Value = value;
        Description = description;
    }

    public T Value { get; }

    public string Description { get; }
}

internal class StockTransferTypeOption : SelectionOption<StockTransferType>
{
    /// <summary>
    /// The display text comes from the enum value's GetDescription extension.
    /// </summary>
    public StockTransferTypeOption(StockTransferType value) : base(value, value.GetDescription())
    {
    }
}

internal class SaleStatsExportViewModel : ViewModelBase, ISaleStatsExportViewModel, INavigationAware
{
    /// <summary>
    /// Set only after the fiscals have been added, so a load that throws leaves it false and the
    /// next navigation tries again.
    /// </summary>
    private bool isDataLoaded;
    private DateTime dateTimeFrom;
    private DateTime dateTimeTo;
    private readonly IInteractionService interactionService;
    private readonly IFileInteractionService fileInteractionService;
    private readonly IFiscalService fiscalService;
    private readonly ISaleStatsFactory saleStatsFactory;
    private readonly ISaleStatsExportService saleStatsExportService;
    private readonly ILogger logger;

    public SaleStatsExportViewModel(
        ILoggerFactory loggerFactory,
        IInteractionService interactionService,
        IFileInteractionService fileInteractionService,
        IFiscalService fiscalService,
        ISaleStatsFactory saleStatsFactory,
        ISaleStatsExportService saleStatsExportService)
    {
        if (loggerFactory is null)
        {
            throw new ArgumentNullException(nameof(loggerFactory));
        }

        logger = loggerFactory.CreateLogger<SaleStatsExportViewModel>();
        this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
        this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
        this.fiscalService = fiscalService ?? throw new ArgumentNullException(nameof(fiscalService));
        this.saleStatsFactory = saleStatsFactory ?? throw new ArgumentNullException(nameof(saleStatsFactory));
        this.saleStatsExportService = saleStatsExportService ?? throw new ArgumentNullException(nameof(saleStatsExportService));
        Fiscals = new ObservableCollection<Fiscal>();
        SelectedFiscals = new ObservableCollection<Fiscal>();
        StockTransferTypeOptions = new List<StockTransferTypeOption>()
        {
            new StockTransferTypeOption(StockTransferType.Sale),
            new StockTransferTypeOption(StockTransferType.Invoice),
            new StockTransferTypeOption(StockTransferType.Outcome),
        };
        SelectedStockTransferTypeOptions = new ObservableCollection<StockTransferTypeOption>();

        // Any CanExecute logic of the export command is re-queried whenever the type selection
        // changes.
        SelectedStockTransferTypeOptions.CollectionChanged += OnSelectedStockTransferTypeOptionsChanged;
        ExportSalesStatsToXlsCommand = AsyncDelegateCommand.FromAsyncHandler(OnExportSalesStatsToXls);
        // The starting range is the whole previous day.
        SetDateRangeToYesterday();
    }

    public DateTime DateTimeFrom
    {
        get => dateTimeFrom;
        set => SetValue(ref dateTimeFrom, value);
    }

    public DateTime DateTimeTo
    {
        get => dateTimeTo;
        set => SetValue(ref dateTimeTo, value);
    }

    public ObservableCollection<Fiscal> Fiscals { get; }

    public ObservableCollection<Fiscal> SelectedFiscals { get; }

    public IList<StockTransferTypeOption> StockTransferTypeOptions { get; }

    public ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; }

    public AsyncDelegateCommand ExportSalesStatsToXlsCommand { get; }

    System.Windows.Input.ICommand ISaleStatsExportViewModel.ExportSalesStatsToXlsCommand => ExportSalesStatsToXlsCommand;

    private void OnSelectedStockTransferTypeOptionsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        ExportSalesStatsToXlsCommand.RaiseCanExecuteChanged();
    }

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The returned task is not awaited, so navigation finishes before the fiscals arrive.
        EnsureData();
    }

    private async Task EnsureData()
    {
        if (isDataLoaded)
        {
            return;
        }

        var cancellationToken = CancellationToken.None;
        // The fetch runs on the thread pool, and ConfigureAwait(true) resumes on the captured
        // context, so AddRange on the bound collection happens on the UI thread.
        var items = await Task.Run(() => fiscalService.GetAllActive(cancellationToken)).ConfigureAwait(true);

        Fiscals.AddRange(items);
        isDataLoaded = true;
    }

    private void SetDateRangeToYesterday()
    {
        // Today minus one tick is 23:59:59.9999999 of yesterday, and its Date is yesterday at
        // 00:00, so the range covers the whole previous day inclusively.
        DateTimeTo = DateTime.Today.AddTicks(-1);
        DateTimeFrom = DateTimeTo.Date;
    }

    private SaleStatsOptions GetSaleStatsOptions()
    {
        // An empty selection becomes null, which Filter treats as "no fiscal filter", so every
        // purchase passes.
        var fiscalNames = SelectedFiscals.Select(i => i.Name).ToArray();

        var opts = new SaleStatsOptions
        {
            DateFrom = DateTimeFrom,
            DateTo = DateTimeTo,
            FiscalNames = fiscalNames.Length > 0 ? fiscalNames : null
        };

        // SpecifyKind only marks the values as local time and does not shift the clock value.
        if (opts.DateFrom is not null)
        {
            opts.DateFrom = DateTime.SpecifyKind(opts.DateFrom.Value, DateTimeKind.Local);
        }

        if (opts.DateTo is not null)
        {
            opts.DateTo = DateTime.SpecifyKind(opts.DateTo.Value, DateTimeKind.Local);
        }

        // When no type is selected, Types keeps whatever default SaleStatsOptions gives it.
        var stockTransferTypes = SelectedStockTransferTypeOptions.Select(i => i.Value).ToArray();

        if (stockTransferTypes.Length > 0)
        {
            opts.Types = stockTransferTypes;
        }

        return opts;
    }

    private async Task OnExportSalesStatsToXls()
    {
        var opts = GetSaleStatsOptions();

        // The suggested name carries both range ends as yyMMddHHmmss, twelve digits each, from
        // year down to second.
        string filePath = null;
        var ok = fileInteractionService.RaiseSaveFileDialog(
            out filePath,
            "Zvoľte Excel súbor pre export štatistík predaja",
            $"statistiky-predaja-{opts.DateFrom?.ToString("yyMMddHHmmss")}-{opts.DateTo?.ToString("yyMMddHHmmss")}.xlsx",
            new[] { new FileExtensionFilter("Súbory Microsoft Excel (.xlsx)", "XLSX") });

        // If the user cancels the dialog, the export ends quietly before any progress UI appears.
        if (!ok)
        {
            return;
        }

        // This source goes into the activity context, so the progress dialog's cancel action can
        // stop the factory and the export service through cancellationToken.
        var cts = new CancellationTokenSource();

        var cancellationToken = cts.Token;

        var activityContext = new ActivityContext(
            "Štatistiky predaja sa exportujú",
            "Zrušiť",
            cts);

        // The returned token supplies the Progress sink passed to the factory and must be
        // terminated on every path below.
        var activityToken = await interactionService.RaiseProgressActivityAsync(activityContext);

        try
        {
            // ConfigureAwait(true) brings both steps back to the UI context, which the later
            // interaction service calls rely on. A token that is already cancelled makes Task.Run
            // throw OperationCanceledException without starting.
            var saleStats = await Task.Run(() => saleStatsFactory.GetSaleStatsAsync(opts, activityToken.Progress, cancellationToken), cancellationToken).ConfigureAwait(true);

            await Task.Run(() => saleStatsExportService.ExportSaleStatsAsync(saleStats, filePath, cancellationToken), cancellationToken).ConfigureAwait(true);

            // The progress activity is closed before the success snackbar, so the two are never
            // shown together.
            activityToken.TerminateActivity();

            var snackbarContext = SnackbarContext.WithFileOpenAction(
                $"Export štatistiky predaja bol úspešne dokončený.",
                filePath,
                "OTVORIŤ");

            await interactionService.RaiseSnackbarAsync(snackbarContext);
        }
        catch (OperationCanceledException)
        {
            // This catch gets cancellation from the services and from Task.Run alike, because
            // TaskCanceledException derives from OperationCanceledException.
            logger.LogInformation("Sale stats export was canceled by user.");
            activityToken.TerminateActivity();
            await interactionService.RaiseSnackbarAsync("Export štatistiky predaja bol preušený.");
        }
        catch (Exception e)
        {
            // Any other failure closes the progress activity, logs the exception and shows its
            // flattened inner-exception messages in a notification.
            activityToken.TerminateActivity();
            var title = "Export štatistiky predaja zlyhal";
            logger.LogError(e, title);

            await interactionService.RaiseNotificationAsync(new()
            {
                Title = title,
                Message = e.FlattenErrorMessageFromInnerExceptions(),
                ConfirmationActionName = "Potvrdiť"
            });
        }
    }
}
