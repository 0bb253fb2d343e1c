/*
 * A view model for customer accounts that exposes five commands: CSV export and import, Excel
 * export and import, and deleting every customer. Each command can run only while its matching
 * flag is on, and those flags are copied from the customers module settings at construction and
 * again whenever a settings change callback fires. The export and import handlers open a file
 * dialog and pass the chosen path, together with either the CSV or the XLS service, to one shared
 * export helper or one shared import helper. Each helper runs the service on the thread pool under
 * a cancellable progress activity, then shows a snackbar, a batch result dialog or a logged error
 * notification. Deleting fetches all customers, asks for confirmation showing their count, and
 * then deletes them one at a time with progress. Disposing releases the settings subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Business.Models;
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Link.Modules.Customers.Configuration;
using CyroRex.Portos.Link.Modules.Customers.Services;
using CyroRex.Portos.Link.Modules.Customers.Services.Csv;
using CyroRex.Portos.Link.Modules.Customers.Services.Xls;
using Prism.Commands;

namespace CyroRex.Portos.Link.Modules.Customers.ViewModels
{
    internal sealed class CustomerExportViewModel
        : JournalNavigationActiveAwareViewModelBase,
            ICustomerExportViewModel,
            ISupportTitle,
            IDisposable
    {
        /// <summary>
        /// Backing fields for the five enable flags. These flags are the only input to the
        /// commands' CanExecute through ObservesCanExecute, so changing them through the property
        /// setters is what enables or disables the bound buttons.
        /// </summary>
        private bool isExportToCsvEnabled;
        private bool isImportFromCsvEnabled;
        private bool isExportToExcelEnabled;
        private bool isImportFromExcelEnabled;
        private bool isDeleteAllEnabled;

        private readonly IReadOnlyAppSettings appSettings;
        private readonly IInteractionService interactionService;
        private readonly ILinkInteractionService linkInteractionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly ICustomersCsvService customersCsvService;
        private readonly ICustomersXlsService customersXlsService;
        private readonly ICustomerManager customerManager;
        private readonly ILogger logger;
        /// <summary>
        /// Subscription handle returned by GetModuleSettingsChangeToken; Dispose(bool) disposes it,
        /// which ends the link between settings changes and ApplyModuleSettings.
        /// </summary>
        private readonly IDisposable appSettingsChangeToken;

        public CustomerExportViewModel(
            ILoggerFactory loggerFactory,
            IInteractionService interactionService,
            ILinkInteractionService linkInteractionService,
            IFileInteractionService fileInteractionService,
            ICustomersCsvService customersCsvService,
            ICustomersXlsService customersXlsService,
            ICustomerManager customerManager,
            IReadOnlyAppSettings appSettings)
            : base(null)
        {
            // The logger factory is checked by hand because it is used right away to create the
            // logger and is not stored.
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this.logger = loggerFactory.CreateLogger<CustomerExportViewModel>();

            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            this.customersCsvService =
                customersCsvService ?? throw new ArgumentNullException(nameof(customersCsvService));
            this.customersXlsService =
                customersXlsService ?? throw new ArgumentNullException(nameof(customersXlsService));
            this.interactionService =
                interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.linkInteractionService =
                linkInteractionService
                ?? throw new ArgumentNullException(nameof(linkInteractionService));
            this.fileInteractionService =
                fileInteractionService
                ?? throw new ArgumentNullException(nameof(fileInteractionService));
            this.customerManager =
                customerManager ?? throw new ArgumentNullException(nameof(customerManager));

            // Each command wraps a parameterless async void handler and observes one Is...Enabled
            // property, so a change to that property re-evaluates the command's CanExecute.
            this.ExportToCsvCommand = new DelegateCommand(OnExportToCsvAsync).ObservesCanExecute(
                () => IsExportToCsvEnabled
            );
            this.ImportFromCsvCommand = new DelegateCommand(OnImportFromCsvAsync).ObservesCanExecute(
                () => IsImportFromCsvEnabled
            );
            this.ExportToXlsCommand = new DelegateCommand(OnExportToXlsAsync).ObservesCanExecute(
                () => IsExportToExcelEnabled
            );
            this.ImportFromXlsCommand = new DelegateCommand(OnImportFromXlsAsync).ObservesCanExecute(
                () => IsImportFromExcelEnabled
            );
            this.DeleteAllCustomersCommand = new DelegateCommand(OnDeleteAllCustomersAsync)
                .ObservesCanExecute(() => IsDeleteAllEnabled);

            // The registered callback reapplies the flags when settings change later; the explicit
            // call after it fills the flags during construction so the commands start in the
            // configured state.
            this.appSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(
                ApplyModuleSettings
            );
            this.ApplyModuleSettings();
        }

        public ICommand ExportToCsvCommand { get; }
        public ICommand ExportToXlsCommand { get; }
        public ICommand ImportFromCsvCommand { get; }
        public ICommand ImportFromXlsCommand { get; }
        public ICommand DeleteAllCustomersCommand { get; }

        public bool IsExportToCsvEnabled
        {
            get => this.isExportToCsvEnabled;
            private set => SetProperty(ref this.isExportToCsvEnabled, value);
        }

        public bool IsImportFromCsvEnabled
        {
            get => this.isImportFromCsvEnabled;
            private set => SetProperty(ref this.isImportFromCsvEnabled, value);
        }

        public bool IsExportToExcelEnabled
        {
            get => this.isExportToExcelEnabled;
            private set => SetProperty(ref this.isExportToExcelEnabled, value);
        }

        public bool IsImportFromExcelEnabled
        {
            get => this.isImportFromExcelEnabled;
            private set => SetProperty(ref this.isImportFromExcelEnabled, value);
        }

        public bool IsDeleteAllEnabled
        {
            get => this.isDeleteAllEnabled;
            private set => SetProperty(ref this.isDeleteAllEnabled, value);
        }

        /// <summary>
        /// Fixed title supplied through ISupportTitle.
        /// </summary>
        public string Title => "Zákaznícke účty";

        /// <summary>
        /// Reads the current module settings and copies each of the five flags into its property,
        /// so every bound command re-checks whether it can run.
        /// </summary>
        private void ApplyModuleSettings()
        {
            ICustomersModuleSettings moduleSettings = this.appSettings.GetModuleSettings();

            this.IsExportToCsvEnabled = moduleSettings.IsExportToCsvEnabled;
            this.IsImportFromCsvEnabled = moduleSettings.IsImportFromCsvEnabled;
            this.IsExportToExcelEnabled = moduleSettings.IsExportToExcelEnabled;
            this.IsImportFromExcelEnabled = moduleSettings.IsImportFromExcelEnabled;
            this.IsDeleteAllEnabled = moduleSettings.IsDeleteAllEnabled;
        }

        /// <summary>
        /// Works in four phases that share one cancellation source: fetch all customers under an
        /// activity, stop with a notice if there are none, ask for confirmation, then delete them
        /// one by one under a progress activity. Because cts is given to both activities,
        /// cancelling either one cancels the token used by the query and the deletions.
        /// </summary>
        private async void OnDeleteAllCustomersAsync()
        {
            using var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;

            // Nullable because RaiseActivityAsync can throw before a token exists; the catch
            // blocks use ?. for that case.
            IActivityTerminationToken? activityToken = null;

            IReadOnlyList<Portos.Core.Models.Customer> customers;
            try
            {
                var options = new ActivityOptions(
                    "Počkajte prosím, získavam zákaznícke účty.",
                    cancellationTokenSource: cts
                );
                activityToken = await this.interactionService
                    .RaiseActivityAsync(options)
                    .ConfigureAwait(true);

                // The query runs on the thread pool so the UI stays responsive, and
                // ConfigureAwait(true) brings the continuation back to the calling context, where
                // the interaction service and bound properties are used.
                var queryResult = await Task.Run(
                        () => this.customerManager.GetAllAsync(new CustomerQuery(), cancellationToken),
                        cancellationToken
                    )
                    .ConfigureAwait(true);
                // The deletion loop later works on this fetched list only, so customers added
                // after the fetch are not deleted.
                customers = queryResult.Items;

                activityToken.TerminateActivity();
            }
            catch (OperationCanceledException)
            {
                activityToken?.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                activityToken?.TerminateActivity();

                this.logger.LogError(ex, "Nastala chyba pri získavaní zákazníckych účtov");

                var notification = new NotificationOptions(
                    "Nastala chyba pri získavaní zákazníckych účtov",
                    ex,
                    "Potvrdiť"
                );

                // The notification task is discarded, so the method returns without waiting for
                // the user to dismiss it.
                _ = this.interactionService.RaiseNotificationAsync(notification);
                return;
            }

            var customersCount = customers.Count;
            // An empty result skips the confirmation step and shows an informational notification.
            if (customersCount == 0)
            {
                var notification = new NotificationOptions(
                    "Vymazanie zákazníckych účtov",
                    "Nenašli sa žiadne zákaznícke účty na vymazanie.",
                    "Hotovo"
                );

                _ = this.interactionService.RaiseNotificationAsync(notification);
                return;
            }

            // The count is built into the prompt; for example, with 42 customers the dialog states
            // that there are 42 accounts to delete.
            var message =
                $"Naozaj si prajete vymazať všetky zákaznícke účty? Ich počet je {customersCount}. Táto operácia je nevratná.";
            var confirmationOptions = new ConfirmationOptions(
                "Upozornenie",
                message,
                ConfirmationButtons.OKCancel,
                "Áno, vymazať",
                null,
                "Zrušiť"
            );

            var result = await this.interactionService
                .RaiseConfirmationAsync(confirmationOptions)
                .ConfigureAwait(true);
            // Any answer other than OK, such as Cancel or closing the dialog, ends the method
            // before anything is deleted.
            if (result != ConfirmationButtons.OK)
            {
                return;
            }

            // The same cts is reused here, so cancelling this progress activity cancels the token
            // passed to each DeleteByIdAsync call.
            var progressOptions = new ActivityOptions("Zákaznícke účty sa odstraňujú..", cancellationTokenSource: cts);
            var progressToken = await this.interactionService
                .RaiseProgressActivityAsync(progressOptions)
                .ConfigureAwait(true);
            var progress = progressToken.Progress;
            try
            {
                for (var i = 0; i < customersCount; i++)
                {
                    // Progress is reported before each deletion, with i being the number already
                    // deleted; for 3 customers the reports are 0/3, 1/3 and 2/3, and the activity
                    // is then closed without a 3/3 report.
                    progress.Report(new ProgressUpdate(i, customersCount));

                    var customer = customers[i];
                    // Deletions are awaited one at a time and their results are discarded. An
                    // exception from any one of them jumps to a catch block and the remaining
                    // customers are not processed, while those already deleted stay deleted.
                    _ = await Task.Run(
                            () => this.customerManager
                                .DeleteByIdAsync(customer.Id, cancellationToken)
                        )
                        .ConfigureAwait(true);
                }

                progressToken.TerminateActivity();

                // The success snackbar is shown only after the loop has processed every customer
                // in the list.
                this.interactionService.RaiseSnackbarAsync(
                    "Zákaznícke účty boli úspešne vymazané."
                );
            }
            catch (OperationCanceledException)
            {
                // Cancellation during deletion closes the progress activity silently; customers
                // deleted before the cancellation stay deleted.
                progressToken.TerminateActivity();
            }
            catch (Exception ex)
            {
                progressToken.TerminateActivity();

                this.logger.LogError(ex, "Nastala chyba pri odstraňovaní zákazníckych účtov");

                var notification = new NotificationOptions(
                    "Nastala chyba pri odstraňovaní zákazníckych účtov",
                    ex
                );
                // The error notification is started but not awaited.
                this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        [SuppressMessage(
            "Design",
            "VSTHRD100:Avoid async void methods",
            Justification = "Event handler."
        )]
        private async void OnExportToXlsAsync()
        {
            // Save dialog suggesting a default .xlsx file name, with filters for .xlsx and .xls.
            var options = new SaveFileDialogOptions("Zvoľte súbor pre export zákazníckych účtov")
            {
                FileName = "zakznici.xlsx"
            }.AddXlsxExtensionFilter().AddXlsExtensionFilter();

            var isSelected = this.fileInteractionService.RaiseSaveFileDialog(
                options,
                out var fileOrDirectoryPath
            );
            // If the dialog is dismissed, nothing else happens and no activity is shown.
            if (isSelected == false)
            {
                return;
            }

            // Awaited with ConfigureAwait(true) so the helper's UI work continues on the calling
            // context.
            await this.ExecuteExportAsync(
                    fileOrDirectoryPath,
                    this.customersXlsService
                )
                .ConfigureAwait(true);
        }

        [SuppressMessage(
            "Design",
            "VSTHRD100:Avoid async void methods",
            Justification = "Event handler."
        )]
        private async void OnExportToCsvAsync()
        {
            // Save dialog suggesting a default .csv file name, with filters for CSV and TSV.
            var options = new SaveFileDialogOptions("Zvoľte súbor pre export zákazníckych účtov")
            {
                FileName = "zakznici.csv"
            }.AddCsvExtensionFilter().AddTsvExtensionFilter();

            var isSelected = this.fileInteractionService.RaiseSaveFileDialog(
                options,
                out var fileOrDirectoryPath
            );
            if (isSelected == false)
            {
                return;
            }

            await this.ExecuteExportAsync(fileOrDirectoryPath, this.customersCsvService)
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Shared by both export handlers; the format depends only on which ICustomersSyncService
        /// is passed in. The null guard throws inside an async method, so the exception is stored
        /// in the returned Task and raised at the caller's await.
        /// </summary>
        private async Task ExecuteExportAsync(
            string fileOrDirectoryPath,
            ICustomersSyncService syncService
        )
        {
            if (syncService == null)
            {
                throw new ArgumentNullException(nameof(syncService));
            }

            // The cancellation source is local to one export and is disposed when the method ends;
            // cancelling comes from the activity UI that receives it.
            using var cts = new CancellationTokenSource();

            var options = new ActivityOptions("Exportujem zákaznícke účty", cancellationTokenSource: cts);
            var activityToken = await this.interactionService
                .RaiseProgressActivityAsync(options)
                .ConfigureAwait(true);
            try
            {
                // The service gets the activity's Progress directly, so it reports its own
                // progress while it runs on the thread pool.
                await Task.Run(
                        () => syncService.ExportAsync(
                            fileOrDirectoryPath,
                            activityToken.Progress,
                            cts.Token
                        )
                    )
                    .ConfigureAwait(true);

                activityToken.TerminateActivity();

                // The success snackbar carries an action that opens the exported file at the
                // chosen path.
                var snackbar = SnackbarOptions.WithFileOpenAction(
                    "Zákaznícke účty boli úspešne exportované.",
                    fileOrDirectoryPath,
                    "Otvoriť"
                );
                this.interactionService.RaiseSnackbarAsync(snackbar);
            }
            catch (OperationCanceledException)
            {
                // A cancelled export closes the activity and shows no message.
                activityToken.TerminateActivity();
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                this.logger.LogError(ex, "Nastala chyba pri exportovaní zákazníckych účtov.");

                var notification = new NotificationOptions(
                    "Nastala chyba pri exportovaní zákazníckych účtov.",
                    ex
                );
                this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        [SuppressMessage(
            "Design",
            "VSTHRD100:Avoid async void methods",
            Justification = "Event handler."
        )]
        private async void OnImportFromCsvAsync()
        {
            // Open dialog for an existing file, filtered to CSV and TSV.
            var options = new SelectFileDialogOptions("Zvoľte súbor pre import zákazníckych účtov")
                .AddCsvExtensionFilter()
                .AddTsvExtensionFilter();

            var isSelected = this.fileInteractionService.RaiseSelectFileDialog(
                options,
                out var fileOrDirectoryPath
            );
            if (isSelected == false)
            {
                return;
            }

            await this.ExecuteImportAsync(
                    fileOrDirectoryPath,
                    this.customersCsvService
                )
                .ConfigureAwait(true);
        }

        [SuppressMessage(
            "Design",
            "VSTHRD100:Avoid async void methods",
            Justification = "Event handler."
        )]
        private async void OnImportFromXlsAsync()
        {
            // Open dialog for an existing file, filtered to .xlsx and .xls.
            var options = new SelectFileDialogOptions("Zvoľte súbor pre import zákazníckych účtov")
                .AddXlsxExtensionFilter()
                .AddXlsExtensionFilter();

            var isSelected = this.fileInteractionService.RaiseSelectFileDialog(
                options,
                out var fileOrDirectoryPath
            );
            if (isSelected == false)
            {
                return;
            }

            await this.ExecuteImportAsync(
                    fileOrDirectoryPath,
                    this.customersXlsService
                )
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Mirrors ExecuteExportAsync but uses a multi-stage progress activity and keeps the result
        /// returned by ImportAsync to decide what the user sees next.
        /// </summary>
        private async Task ExecuteImportAsync(
            string fileOrDirectoryPath,
            ICustomersSyncService syncService
        )
        {
            if (syncService == null)
            {
                throw new ArgumentNullException(nameof(syncService));
            }

            using var cts = new CancellationTokenSource();

            var options = new ActivityOptions("Importujem zákaznícke účty", cancellationTokenSource: cts);
            var activityToken = await this.interactionService
                .RaiseMultiStageProgressActivityAsync(options)
                .ConfigureAwait(true);
            try
            {
                var result = await Task.Run(
                        () => syncService.ImportAsync(
                            fileOrDirectoryPath,
                            activityToken.Progress,
                            cts.Token
                        )
                    )
                    .ConfigureAwait(true);

                activityToken.TerminateActivity();

                // An empty result means there was nothing to apply, so a short snackbar is enough;
                // otherwise the full result is shown in a batch result dialog.
                if (result.IsEmpty)
                {
                    this.interactionService.RaiseSnackbarAsync(
                        "Import bol úspešne dokončený. Nenašli sa žiadne zmeny na aplikovanie."
                    );
                }
                else
                {
                    var dialogOptions = new BatchResultDialogOptions(
                        result,
                        "Import zákazníckych účtov bol úspešne dokončený."
                    );

                    // The dialog task is discarded, so the method finishes without waiting for the
                    // dialog to close.
                    _ = this.linkInteractionService.RaiseBatchResultDialogAsync(dialogOptions);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled import closes the activity and shows no message.
                activityToken.TerminateActivity();
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                this.logger.LogError(ex, "Nastala chyba pri importovaní zákazníckych účtov.");

                var notification = new NotificationOptions(
                    "Nastala chyba pri importovaní zákazníckych účtov.",
                    ex
                );
                // The error notification is started but not awaited, and the exception is not
                // rethrown.
                this.interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Set on the first disposal so that later calls to Dispose do nothing.
        /// </summary>
        private bool disposedValue;

        [SuppressMessage(
            "CodeQuality",
            "IDE0079:Remove unnecessary suppression",
            Justification = "False positive."
        )]
        [SuppressMessage(
            "AsyncUsage",
            "AsyncFixer03:Fire-and-forget async-void methods or delegates",
            Justification = "<Pending>"
        )]
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.appSettingsChangeToken.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            // Completes the standard dispose pattern by telling the garbage collector that no
            // finalization is needed.
            GC.SuppressFinalize(this);
        }
    }
}
