/*
 * Backs the sale statistics page, where the user picks a date range, fiscals and stock transfer
 * types. The export command builds an ISaleStatsOptions from them, asks for a target .xlsx file,
 * then generates and writes the statistics on background threads while a cancellable progress
 * activity is shown. Navigating to the page resets the range to the whole of yesterday and loads
 * the fiscal list; navigating away clears both selections. Results are reported through snackbars,
 * or through a notification when the export fails.
 */
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using Prism.Regions;
using Prism.Commands;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.Portos.Link.Modules.Shared.Controls;
using CyroRex.Portos.Link.Modules.SaleStats.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.ViewModels
{
    internal sealed partial class SaleStatsViewModel : JournalNavigationActiveAwareViewModelBase, ISaleStatsViewModel, ISupportTitle
    {
        #region Fields

        /// <summary>
        /// Backing fields for the date range bound to the view, written through SetProperty so that
        /// changes notify.
        /// </summary>
        private DateTime dateFrom;
        private DateTime dateTo;

        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly ISaleStatsFactory saleStatsFactory;
        private readonly ISaleStatsExportService saleStatsExportService;
        private readonly ILogger logger;

        #endregion

        #region Properties

        public DateTime DateTimeFrom
        {
            get => dateFrom;
            set => SetProperty(ref dateFrom, value);
        }

        public DateTime DateTimeTo
        {
            get => dateTo;
            set => SetProperty(ref dateTo, value);
        }

        #endregion

        #region Commands

        public DelegateCommand ExportSalesStatsToXlsCommand { get; }
        /// <summary>
        /// The interface exposes only ICommand, while the class keeps the concrete DelegateCommand.
        /// </summary>
        ICommand ISaleStatsViewModel.ExportSalesStatsToXlsCommand => ExportSalesStatsToXlsCommand;

        #endregion

        #region ISupportTitle implementation

        public string Title => "Štatistiky predaja";

        #endregion

        public IFiscalMultiSelector Fiscals { get; }

        public IStockTransferTypeMultiSelector StockTransferTypes { get; }

        /// <summary>
        /// Being async void, nothing awaits this method; errors after the progress activity starts
        /// are handled in the catch blocks below rather than thrown to the caller.
        /// </summary>
        private async void OnExportSalesStatsToXls()
        {
            // See ISaleStatsOptions.Filter method logic
            ISaleStatsOptions opts = new SaleStatsOptionsBuilder()
                .SetDateTimeFrom(DateTimeFrom)
                .SetDateTimeTo(DateTimeTo)
                .SetFiscals(Fiscals.GetSelectedItems())
                .SetStockTransferTypes(StockTransferTypes.GetSelectedItems())
                .Build();

            // The suggested name embeds both bounds as twelve-digit yyMMddHHmmss stamps.
            SaveFileDialogOptions fileDialogOptions = new SaveFileDialogOptions("Zvoľte Excel súbor pre export štatistík predaja")
            {
                OverwritePrompt = true,
                FileName = $"statistiky-predaja-{opts.DateFrom:yyMMddHHmmss}-{opts.DateTo:yyMMddHHmmss}.xlsx",
            }.AddXlsxExtensionFilter();

            // Cancelling the dialog ends the export before any work or progress UI starts.
            if (!fileInteractionService.RaiseSaveFileDialog(fileDialogOptions, out string filePath))
                return;

            var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;
            // The source is handed to the progress activity, and its token is given to both
            // background steps below.
            var activityOpts = new ActivityOptions("Štatistiky predaja sa exportujú", cancellationTokenSource: cts);

            // ConfigureAwait(true) keeps the rest of the method on the UI thread, where the UI
            // calls below belong.
            IProgressActivityTerminationToken activityToken = await interactionService.RaiseProgressActivityAsync(activityOpts).ConfigureAwait(true);

            try
            {
                // Generate sale statistics
                IReadOnlySaleStats saleStats = await Task.Run(() =>
                        saleStatsFactory.GetSaleStatsAsync(opts, activityToken.Progress, cancellationToken),
                    cancellationToken).ConfigureAwait(true);

                // Export sale statistics
                await Task.Run(() =>
                        saleStatsExportService.ExportSaleStatsAsync(saleStats, filePath, cancellationToken),
                    cancellationToken).ConfigureAwait(true);

                // The success path and both catch blocks each end the activity before reporting.
                activityToken.TerminateActivity();

                interactionService.RaiseSnackbarAsync(SnackbarOptions.WithFileOpenAction("Export štatistiky predaja bol úspešne dokončený.", filePath, "Otvoriť"));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged as information, not as an error, and gets its own
                // message.
                logger.LogInformation("Sale stats export was canceled by user.");
                activityToken.TerminateActivity();

                interactionService.RaiseSnackbarAsync("Export štatistiky predaja bol preušený.");
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                logger.LogError(ex, "Export štatistiky predaja zlyhal");

                var notificationOpts = new NotificationOptions("Export štatistiky predaja zlyhal", ex);
                interactionService.RaiseNotificationAsync(notificationOpts);
            }
        }

        /// <summary>
        /// Example: navigating in at any hour sets From to yesterday 00:00:00 and To to yesterday
        /// 23:59:59.9999999, one tick before today's midnight.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            DateTime dtNow = DateTime.Now.Date;

            DateTimeFrom = dtNow.AddDays(-1);
            DateTimeTo = dtNow.AddTicks(-1);

            Fiscals.EnsureDataLoaded();
        }

        /// <summary>
        /// Clears both selectors so the next visit starts unfiltered; the date range is reset on
        /// the way in instead.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);

            Fiscals.ClearSelection();
            StockTransferTypes.ClearSelection();
        }
    }
}
