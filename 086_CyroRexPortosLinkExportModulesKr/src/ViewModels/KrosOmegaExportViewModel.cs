/*
 * Drives the KrosOmega export screen and exposes two long-running commands and the state they
 * show. Sync uploads missing sales reports, logs the stock transfers they produced and
 * synchronizes stock items, then stores a new last-sync time in the settings. ExportPlus asks for
 * two file paths, then writes an items file and an initial stock quantities file. Both commands
 * run their work on the thread pool behind a cancellable activity from the interaction service,
 * and each run shares one cancellation source. Success and errors end in a notification, while
 * cancellation ends quietly.
 */
using CyroRex.Common;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Services;
using CyroRex.Portos.Link.Infrastructure.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using CyroRex.KrosOmegaClient.Models;
using System.Text;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels
{
    internal class KrosOmegaExportViewModel : ViewModelBase, IKrosOmegaExportViewModel, INavigationAware
    {
        /// <summary>
        /// Seeded from the settings in the constructor. OnSync reads it as the start of its sync
        /// window and replaces it only after a fully successful run.
        /// </summary>
        private DateTime? lastSyncDate;
        /// <summary>
        /// Result of the latest sales upload. It is reset to default at the start of each sync and
        /// by the clear command.
        /// </summary>
        private SaleExportStatus saleExportStatus;

        private readonly IKrosOmegaModuleSettings settings;
        private readonly ILogger logger;
        private readonly IKrosOmegaServiceAdapter krosOmegaService;
        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly AsyncDelegateCommand syncCommand;
        private readonly AsyncDelegateCommand exportPlusCommand;
        private readonly DelegateCommand clearExportStatusCommand;


        public KrosOmegaExportViewModel(
            IKrosOmegaModuleSettings settings,
            ILoggerFactory loggerFactory,
            IInteractionService interactionService,
            IFileInteractionService fileInteractionService,
            IKrosOmegaServiceAdapter krosOmegaService)
        {
            this.settings = settings;
            this.logger = loggerFactory.CreateLogger<KrosOmegaExportViewModel>();
            this.interactionService = interactionService;
            this.fileInteractionService = fileInteractionService;
            this.krosOmegaService = krosOmegaService;

            this.lastSyncDate = this.settings.LastSyncDate;

            this.syncCommand = AsyncDelegateCommand.FromAsyncHandler(OnSync);
            this.exportPlusCommand = AsyncDelegateCommand.FromAsyncHandler(OnExportPlus);
            this.clearExportStatusCommand = new DelegateCommand(OnClearExportStatus);
        }


        public ICommand SyncCommand => this.syncCommand;
        public ICommand ExportPlusCommand => this.exportPlusCommand;
        public ICommand ClearExportStatusCommand => this.clearExportStatusCommand;
        public DateTime? LastSyncDate
        {
            get => this.lastSyncDate;
            private set => SetValue(ref this.lastSyncDate, value);
        }
        public SaleExportStatus SaleExportStatus
        {
            get => this.saleExportStatus;
            private set => SetValue(ref this.saleExportStatus, value);
        }

        /// <summary>
        /// Runs in two phases with one cancellation source: sales reports first, then stock items
        /// with progress. The old sync date is read once, so both phases use the same window.
        /// </summary>
        private async Task OnSync()
        {
            IActivityTerminationToken? activityToken = default;
            var lastSyncDate = this.lastSyncDate;
            // Taken before any work starts, so the next window begins no later than the moment
            // this run began. It is saved only if both phases complete.
            var newLastSyncDate = DateTime.UtcNow;

            try
            {
                using var cts = new CancellationTokenSource();
                var cancellationToken = cts.Token;

                // Cleared first so that a cancelled or failed upload does not keep showing the
                // previous run's result.
                this.SaleExportStatus = default;

                var activity = new ActivityContext(
                    "Synchronizujem predajky ...", "Zrušiť", cts);
                activityToken = await this.interactionService
                    .RaiseActivityAsync(activity);

                this.SaleExportStatus = await Task.Run(
                    () => this.krosOmegaService
                        .UploadMissingSalesReports(lastSyncDate, cancellationToken));

                var exportedStockTransfers = this.SaleExportStatus.StockTransfersToExport;
                // Because the token is passed in, an already cancelled source cancels this task
                // instead of logging. A null transfer array makes LogExportedStockTransfers throw,
                // which lands in the general error handler.
                await Task.Run(
                    () => this.LogExportedStockTransfers(exportedStockTransfers), cancellationToken);

                activityToken.TerminateActivity();


                // The same cts goes to the second activity, so either cancel button stops the run.
                // activityToken is reassigned so the catch blocks close whichever activity is
                // open.
                activity = new ActivityContext(
                    "Synchronizujem tovary ...", "Zrušiť", cts);
                var progressActivityToken = await this.interactionService
                    .RaiseProgressActivityAsync(activity);
                var progress = progressActivityToken.Progress;
                activityToken = progressActivityToken;

                var synchronizedStockItemsCount = await Task.Run(
                    () => this.krosOmegaService
                        .SynchronizePlus(lastSyncDate, progress, cancellationToken));

                // Reached only when both phases have finished. On cancel or error the stored date
                // keeps its old value, and the next sync covers the same window again.
                this.settings.LastSyncDate = newLastSyncDate;
                this.settings.Save();
                this.LastSyncDate = newLastSyncDate;

                activityToken.TerminateActivity();


                var exportedStockTransfersCount = exportedStockTransfers.Length;
                // For example, 0 transfers and 0 items give the up-to-date message, while 3
                // transfers and 0 items give the counts message with 3 and 0.
                var message = synchronizedStockItemsCount == 0 && exportedStockTransfersCount == 0
                    ? "Všetky dáta sú aktuálne."
                    : $"Počet odoslaných predajok: {exportedStockTransfersCount}. Počet synchronizovaných tovarov: {synchronizedStockItemsCount}.";
                var notification = new NotificationContext
                {
                    ConfirmationActionName = "Hotovo",
                    Message = message,
                    Title = "Synchronizácia úspešne dokončená."
                };

                await this.interactionService.RaiseNotificationAsync(notification);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is not treated as an error. The activity is closed and no
                // notification is raised.
                activityToken?.TerminateActivity();
            }
            catch (Exception ex)
            {
                // The activity is closed before the error notification is shown. The full
                // exception is kept in the log, and the user sees the message text.
                activityToken?.TerminateActivity();

                const string title = "Chyba pri synchronizácií";
                this.logger.LogError(ex, title);

                var notification = new NotificationContext
                {
                    Title = title,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Both target paths are chosen before any work starts. Declining either dialog ends the
        /// command before any activity is raised.
        /// </summary>
        private async Task OnExportPlus()
        {
            if(!this.fileInteractionService.RaiseSaveFileDialog(
                out string? stockItemsFile,
                title: "Zvoľte súbor pre export tovarov.",
                fileName: "tovary.txt",
                fileExtensionFilters: new FileExtensionFilter("Textový súbor", "txt")))
            {
                return;
            }

            if (!this.fileInteractionService.RaiseSaveFileDialog(
                out string? stockQuantitiesFile,
                title: "Zvoľte súbor pre export skladových zostatkov.",
                fileName: "zostatky.txt",
                fileExtensionFilters: new FileExtensionFilter("Textový súbor", "txt")))
            {
                return;
            }

            IActivityTerminationToken? activityToken = default;
            try
            {
                using var cts = new CancellationTokenSource();
                var cancellationToken = cts.Token;

                var activity = new ActivityContext(
                "Pripravujem zoznam tovarov ...", "Zrušiť", cts);
                activityToken = await this.interactionService
                    .RaiseActivityAsync(activity);

                // The context is built once on the thread pool and then writes both files, the
                // items file first.
                PlusExportContext context = await Task.Run(
                    () => this.krosOmegaService.CreatePlusExportContext(cancellationToken));

                // Each write is wrapped so that a failure names the file that broke and keeps the
                // cause as the inner exception. Cancellation is rethrown unchanged so the outer
                // handler treats it as a quiet cancel.
                try
                {
                    await context.CreatePlusExportFile(stockItemsFile, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        "Nastala chyba pri vytváraní súboru tovarov.", ex);
                }

                try
                {
                    await context.CreateInitialPluStockQuantitiesExportFile(stockQuantitiesFile, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        "Nastala chyba pri vytváraní súboru skladových zostatkov.", ex);
                }

                // Asks the user to import the items file before the quantities file, the same
                // order in which they were written.
                var notification = new NotificationContext
                {
                    Title = "Hotovo",
                    Message = "Súbory boli úspešne vytvorené. " +
                    $"Teraz v programe KROS Omega naimportujte najskôr súbor s tovarmi " +
                    $"({stockItemsFile}) a následne súbor skladových zostatkov " +
                    $"({stockQuantitiesFile}).",
                    ConfirmationActionName = "Hotovo"
                };
                // Closed before the notification so the activity is not left open behind it.
                activityToken.TerminateActivity();
                await this.interactionService.RaiseNotificationAsync(notification);
            }
            catch (OperationCanceledException)
            {
                activityToken?.TerminateActivity();
            }
            catch (Exception ex)
            {
                const string msg = "Nastala chyba";
                this.logger.LogError(ex, msg);

                activityToken?.TerminateActivity();

                var notification = new NotificationContext
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Ok"
                };
                await this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Lets the view dismiss the last sales upload result without touching the stored sync
        /// date.
        /// </summary>
        private void OnClearExportStatus()
        {
            this.SaleExportStatus = default;
        }

        /// <summary>
        /// Builds one multi-line log entry. With two transfers it writes a header with count 2 and
        /// a blank line, then blocks titled "1 z 2" and "2 z 2". Each block shows the delivery note
        /// and store, followed by one semicolon-separated line per item. An empty array logs only
        /// the header with 0.
        /// </summary>
        private void LogExportedStockTransfers(StockTransfer[] exportedStockTransfers)
        {
            if(exportedStockTransfers is null)
            {
                throw new ArgumentNullException(nameof(exportedStockTransfers));
            }

            var sb = new StringBuilder();
            var exportedStockTransfersCount = exportedStockTransfers.Length;
            sb.AppendLine($"Počet exportovaných skladových pohybov: {exportedStockTransfersCount}");
            sb.AppendLine();

            for (var i = 0; i < exportedStockTransfersCount; i++)
            {
                var stockTransfer = exportedStockTransfers[i];
                var items = stockTransfer.Items;

                sb.AppendLine($"- Skladový pohyb {i + 1} z {exportedStockTransfersCount}");
                sb.AppendLine($"  - Dodací list: '{stockTransfer.DeliveryNoteNumber}' " +
                    $"(sklad: '{stockTransfer.StoreName}')");
                sb.AppendLine($"  - Položky: (množstvo;názov;kód;jednotková cena bez DPH)");
                foreach (var item in items)
                {
                    string cardNumber = item.CardNumber;
                    string stockItemName = item.StockItemName;
                    // A missing quantity is written as 0 rather than as an empty field.
                    decimal quantity = item.Quantity ?? default;
                    decimal price = item.UnitPrice;
                    sb.AppendLine($"     {quantity};{stockItemName};{cardNumber};{price}");
                }
                sb.AppendLine();
            }

            this.logger.LogInformation(sb.ToString());
        }

        /// <summary>
        /// Always true, so Prism reuses this single instance for every navigation to the view
        /// instead of creating another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is reloaded on navigation. LastSyncDate changes only through OnSync, because its
        /// setter is private.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
