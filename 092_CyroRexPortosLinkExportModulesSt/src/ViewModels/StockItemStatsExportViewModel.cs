/*
 * Drives the screen that exports the movements of one stock item to an .xlsx file. Arriving at the
 * view loads the stock list once. The user picks a stock, enters a numeric item code and can
 * narrow the transfer types and the date range, which starts as all of yesterday. The export
 * command turns this input into StockItemStatsOptions by looking up the PLU, then asks for a
 * target file. It shows a cancellable progress activity while the factory computes the stats and
 * the export service writes them on thread-pool tasks, then reports success, cancellation or
 * failure.
 */
using CyroRex.Collections.Extensions;
using Microsoft.Extensions.Logging;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Common;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Export;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels
{
    internal class StockItemStatsExportViewModel :
        ViewModelBase,
        IStockItemStatsExportViewModel,
        INavigationAware
    {
        /// <summary>
        /// Set only after the stocks have been fetched and copied; if the fetch throws, it stays
        /// false and the next navigation tries again.
        /// </summary>
        private bool isDataLoaded;
        private DateTime dateTimeFrom;
        private DateTime dateTimeTo;
        private Stock selectedStock;
        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly IPluService pluService;
        private readonly IStockService stockService;
        private readonly StockItemStatsFactory statsFactory;
        private readonly IStockItemStatsExportService statsExportService;
        private readonly ILogger logger;

        public StockItemStatsExportViewModel(
            ILoggerFactory loggerFactory,
            IInteractionService interactionService,
            IFileInteractionService fileInteractionService,
            IPluService pluService,
            IStockService stockService,
            StockItemStatsFactory statsFactory,
            IStockItemStatsExportService statsExportService)
        {
            // Checked separately because the factory is used at once to create the logger.
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }
            this.logger = loggerFactory.CreateLogger<StockItemStatsExportViewModel>();

            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
            this.pluService = pluService ?? throw new ArgumentNullException(nameof(pluService));
            this.stockService = stockService ?? throw new ArgumentNullException(nameof(stockService));
            this.statsFactory = statsFactory ?? throw new ArgumentNullException(nameof(statsFactory));
            this.statsExportService = statsExportService ?? throw new ArgumentNullException(nameof(statsExportService));

            // With nothing selected at first, GetItemStatsOptionsAsync leaves Types unset until
            // the user picks at least one type.
            this.StockTransferTypeOptions = new List<StockTransferTypeOption>
            {
                new StockTransferTypeOption(StockTransferType.Income),
                new StockTransferTypeOption(StockTransferType.Outcome),
                new StockTransferTypeOption(StockTransferType.Transfer),
                new StockTransferTypeOption(StockTransferType.Correction),
                new StockTransferTypeOption(StockTransferType.Sale),
                new StockTransferTypeOption(StockTransferType.Invoice)
            };
            this.SelectedStockTransferTypeOptions = new ObservableCollection<StockTransferTypeOption>();
            this.StockOptions = new ObservableCollection<StockOption>();

            // The predicate is re-queried only when OnPropertyChanged raises CanExecuteChanged.
            this.ExportStatsToXlsCommand = AsyncDelegateCommand.FromAsyncHandler(
                this.OnExportStatsToXls,
                this.CanExportStatsToXls);

            // Runs through the property setters, so the bound dates get change notifications.
            this.SetDateRangeToYesterday();
        }

        public DateTime DateTimeFrom
        {
            get => this.dateTimeFrom;
            set => this.SetValue(ref this.dateTimeFrom, value);
        }

        public DateTime DateTimeTo
        {
            get => this.dateTimeTo;
            set => this.SetValue(ref this.dateTimeTo, value);
        }

        public IList<StockTransferTypeOption> StockTransferTypeOptions { get; }
        public ObservableCollection<StockTransferTypeOption> SelectedStockTransferTypeOptions { get; }

        public AsyncDelegateCommand ExportStatsToXlsCommand { get; }
        ICommand IStockItemStatsExportViewModel.ExportStatsToXlsCommand => this.ExportStatsToXlsCommand;

        public ObservableCollection<StockOption> StockOptions { get; }

        public Stock SelectedStock
        {
            get => this.selectedStock;
            set => this.SetValue(ref this.selectedStock, value);
        }

        /// <summary>
        /// Starts empty, which fails Int32.TryParse, so the export command stays disabled until a
        /// number is typed.
        /// </summary>
        private string stockItemCode = "";
        public string StockItemCode
        {
            get => this.stockItemCode;
            set => this.SetValue(ref this.stockItemCode, value);
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on later navigations, which is what keeps
        /// the isDataLoaded cache useful.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The returned task is not awaited, so navigation completes first and the stock list
            // fills in when the load resumes.
            this.EnsureData();
        }

        private async Task EnsureData()
        {
            if (this.isDataLoaded)
            {
                return;
            }

            var cancellationToken = CancellationToken.None;
            // GetAll runs on the thread pool. ConfigureAwait(true) resumes on the captured
            // context, so the bound StockOptions collection is changed there. Stocks are sorted by
            // Name before being wrapped.
            StockOption[] stocks = (await Task
                .Run(() => this.stockService.GetAll(new StockQuery(), cancellationToken))
                .ConfigureAwait(continueOnCapturedContext: true))
                .OrderBy(i => i.Name)
                .Select(i => new StockOption(i))
                .ToArray();

            // Clearing first keeps the collection to exactly the fetched stocks.
            this.StockOptions.Clear();
            this.StockOptions.AddRange(stocks);

            this.isDataLoaded = true;
        }

        /// <summary>
        /// Only SelectedStock and StockItemCode feed CanExportStatsToXls, so changes to the dates
        /// or transfer types do not re-raise it.
        /// </summary>
        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            if (propertyName == nameof(this.SelectedStock)
                || propertyName == nameof(this.StockItemCode))
            {
                this.ExportStatsToXlsCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Example: at any time today, DateTimeTo becomes today's midnight minus one tick, i.e.
        /// 23:59:59.9999999 yesterday, and DateTimeFrom becomes that value's Date, 00:00 yesterday.
        /// From is taken from To, so the order of these two lines matters.
        /// </summary>
        private void SetDateRangeToYesterday()
        {
            this.DateTimeTo = DateTime.Today.AddTicks(-1);
            this.DateTimeFrom = this.DateTimeTo.Date;
        }

        /// <summary>
        /// Each InvalidOperationException carries a message meant for the user, which
        /// OnExportStatsToXls shows in a notification.
        /// </summary>
        private async Task<StockItemStatsOptions> GetItemStatsOptionsAsync(CancellationToken cancellationToken)
        {
            Stock stock = this.SelectedStock;
            if (stock == null)
            {
                throw new InvalidOperationException("Prosím zvoľte sklad.");
            }

            // Rejects empty text, non-digits and values outside Int32, e.g. "3000000000".
            if (!Int32.TryParse(this.StockItemCode, out int code))
            {
                throw new InvalidOperationException("Prosím zadajte platné číslo skladovej karty..");
            }
            // The code is paired with the stock's Name, so the same number in two stocks
            // identifies different PLUs.
            var pluId = new PluId(code, stock.Name);

            Plu plu = await this.pluService
                .GetByPluId(pluId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Any PLU type other than StockItem is refused, and the message names the item found.
            if (plu.Type != PluType.StockItem)
            {
                throw new InvalidOperationException($"Zvolený tovar '{plu.Name}' nie je skladová karta. Upravte sklad a číslo skladovej karty.");
            }

            var opts = new StockItemStatsOptions(plu)
            {
                DateFrom = this.DateTimeFrom,
                DateTo = this.DateTimeTo,
            };
            // SpecifyKind only relabels the value as local time without shifting it, so 00:00
            // stays 00:00.
            if (opts.DateFrom.HasValue)
            {
                opts.DateFrom = DateTime.SpecifyKind(opts.DateFrom.Value, DateTimeKind.Local);
            }
            if (opts.DateTo.HasValue)
            {
                opts.DateTo = DateTime.SpecifyKind(opts.DateTo.Value, DateTimeKind.Local);
            }

            // transfer types
            var transferTypes = this.SelectedStockTransferTypeOptions.Select(i => i.Value).ToArray();

            // An empty selection leaves Types at whatever StockItemStatsOptions holds by default
            // instead of an empty array.
            if (transferTypes.Length > 0)
            {
                opts.Types = transferTypes;
            }

            return opts;
        }

        private async Task OnExportStatsToXls()
        {
            StockItemStatsOptions opts;
            // Any failure while building the options, including the PLU lookup, ends in a
            // notification, and no file dialog is opened.
            try
            {
                opts = await this.GetItemStatsOptionsAsync(CancellationToken.None)
                   .ConfigureAwait(continueOnCapturedContext: true);
            }
            catch (Exception ex)
            {
                NotificationContext errorNotification = new NotificationContext
                {
                    Title = "Overte zvolené filtre.",
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await this.interactionService.RaiseNotificationAsync(errorNotification);

                return;
            }

            // Example: code 42 in stock S01 suggests
            // pohyby-skladovej-karty-42-S01-{from}-{to}.xlsx, with each date as yyMMddHHmmss; a
            // null date leaves its part empty.
            PluId pluId = opts.GetPluId();
            string filePath = null;
            // If the dialog is dismissed it returns false, and the export ends with no message.
            if (!this.fileInteractionService.RaiseSaveFileDialog(
                out filePath,
                "Zvoľte Excel súbor pre export pohybov skladovej karty",
                string.Format(
                    "pohyby-skladovej-karty-{0}-{1}-{2}-{3}.xlsx",
                    pluId.Code, pluId.StockName, opts.DateFrom?.ToString("yyMMddHHmmss"), opts.DateTo?.ToString("yyMMddHHmmss")),
                new FileExtensionFilter("Súbory Microsoft Excel (.xlsx)", "XLSX")))
            {
                return;
            }

            // The token source goes to the progress activity along with the cancel label. The same
            // token flows into both Task.Run calls and both background steps.
            var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;
            var ctx = new ActivityContext("Údaje sa exportujú", "Zrušiť", cts);
            IProgressActivityTerminationToken activityToken = await this.interactionService
               .RaiseProgressActivityAsync(ctx);

            try
            {
                // The stats are fully computed before the export starts, and progress is reported
                // through the activity token. Resuming on the captured context keeps the
                // interaction calls below on it.
                var stats = await Task
                    .Run(() => this.statsFactory.GetStockItemStatsAsync(opts, activityToken.Progress, cancellationToken), cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: true);

                await Task
                    .Run(() => this.statsExportService.ExportStatsAsync(stats, filePath, cancellationToken), cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: true);

                // The progress activity is closed before the snackbar appears; each catch branch
                // closes it as well, so it never stays open after an exception.
                activityToken.TerminateActivity();

                // Show success message with option to open file.
                var notificationContext = SnackbarContext.WithFileOpenAction(
                    "Export pohybov skladovej karty bol úspešne dokončený.",
                    filePath,
                    "OTVORIŤ");
                await this.interactionService.RaiseSnackbarAsync(notificationContext);
            }
            catch (OperationCanceledException)
            {
                // This catch also takes TaskCanceledException, which derives from
                // OperationCanceledException, e.g. when Task.Run sees an already canceled token.
                this.logger.LogInformation("Sale stats export was canceled by user.");
                activityToken.TerminateActivity();
                await this.interactionService.RaiseSnackbarAsync((SnackbarContext)"Export štatistiky bol preušený.");
            }
            catch (Exception ex)
            {
                // Handle unexpected exceptions.
                activityToken.TerminateActivity();
                // Logged with the exception and shown with the flattened inner-exception messages.
                string title = $"Export štatistiky predaja zlyhal";
                this.logger.LogError(ex, title);

                var notification = new NotificationContext
                {
                    Title = title,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Repeats only the stock and number checks from GetItemStatsOptionsAsync, without the PLU
        /// lookup, so an enabled command can still end in a validation notification.
        /// </summary>
        private bool CanExportStatsToXls()
        {
            return this.SelectedStock != null
                && Int32.TryParse(this.StockItemCode, out int _);
        }
    }
}
