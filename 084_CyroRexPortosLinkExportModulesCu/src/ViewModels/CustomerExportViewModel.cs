/*
 * Moves customer accounts between the remote customer API and local files, and can delete every
 * account on the server. CSV goes through a CSV service, while Excel and DBF go through
 * repositories from a factory. Each command handler follows the same path: it picks a file or
 * directory, shows a cancellable activity or progress indicator through the interaction service,
 * and does the slow work inside Task.Run. It then closes the indicator and shows a snackbar, or on
 * failure logs the error and shows a notification. Settings flags read once in the constructor
 * decide which commands are available, and the transfer commands also check
 * IsDataTransportInProgress, whose changes re-query every command. Excel and DBF share DoExport
 * and DoImport, which differ only in the repository passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.Customers.Configuration;
using CyroRex.Portos.Link.ExportModules.Customers.Csv.Services;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using Prism.Commands;

namespace CyroRex.Portos.Link.ExportModules.Customers.ViewModels
{
    /// <summary>
    /// Holds no customer data between operations; each handler fetches what it needs, works on it
    /// and lets it go when it returns.
    /// </summary>
    public class CustomerExportViewModel
        : ViewModelBase
        , ICustomerExportViewModel
    {
        /// <summary>
        /// Feature switches copied from the module settings in the constructor; the settings object
        /// is not read again for them, so a settings change after construction does not reach the
        /// can-execute checks.
        /// </summary>
        private readonly bool enableDeleteAll;
        private readonly bool enableExportToCsv;
        private readonly bool enableImportFromCsv;
        private readonly bool enableExportToExcel;
        private readonly bool enableImportFromExcel;
        private readonly bool enableImportFromDBF;
        private readonly bool enableExportToDBF;
        /// <summary>
        /// Backing field for IsDataTransportInProgress; every transfer can-execute check returns
        /// false while it is true.
        /// </summary>
        private bool isDataTransportInProgress;
        /// <summary>
        /// Backing field for Warnings; null means no warnings, which HasWarnings reports as false.
        /// </summary>
        private IReadOnlyCollection<Warning> warnings;

        private readonly ICustomerModuleSettings settings;
        private readonly ICustomerRepositoryFactory repositoryFactory;
        private readonly ICustomerCsvService customerCsvService;
        /// <summary>
        /// Customer endpoint read from the API client once in the constructor; every fetch, update
        /// and delete in this class goes through it.
        /// </summary>
        private readonly CustomerApiClient customerService;
        private readonly ICurrencyService currencyService;
        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly ILogger logger;

        public CustomerExportViewModel(
            ILoggerFactory loggerFactory
            , ICustomerModuleSettings settings
            , ICustomerRepositoryFactory repositoryFactory
            , ICustomerCsvService customerCsvService
            , IInteractionService interactionService
            , IFileInteractionService fileInteractionService
            , PortosClient apiClient
            , ICurrencyService currencyService)
        {
            // loggerFactory and apiClient are checked by hand because they are dereferenced at
            // once, to create the logger and to read Customers, rather than stored.
            if (loggerFactory is null)
                throw new ArgumentNullException(nameof(loggerFactory));

            if (apiClient is null)
                throw new ArgumentNullException(nameof(apiClient));

            this.logger = loggerFactory.CreateLogger<CustomerExportViewModel>();
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.repositoryFactory = repositoryFactory ?? throw new ArgumentNullException(nameof(repositoryFactory));
            this.customerCsvService = customerCsvService ?? throw new ArgumentNullException(nameof(customerCsvService));
            this.customerService = apiClient.Customers;
            this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));

            this.enableDeleteAll = this.settings.EnableDeleteAll;
            this.enableImportFromCsv = this.settings.EnableImportFromCsv;
            this.enableExportToCsv = this.settings.EnableExportToCsv;
            this.enableImportFromExcel = this.settings.EnableImportFromExcel;
            this.enableExportToExcel = this.settings.EnableExportToExcel;
            this.enableImportFromDBF = this.settings.EnableImportFromDBF;
            this.enableExportToDBF = this.settings.EnableExportToDBF;

            // Each command pairs an async handler with a can-execute predicate; OnPropertyChanged
            // asks the commands to re-evaluate those predicates by calling RaiseCanExecuteChanged.
            this.DeleteAllCustomersCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnDeleteAllCustomers, this.CanDeleteAllCustomers);
            this.ImportFromCsvCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromCsv, this.CanImportFromCsv);
            this.ExportToCsvCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToCsv, this.CanExportToCsv);
            this.ImportFromXlsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromXls, this.CanImportFromXls);
            this.ExportToXlsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToXls, this.CanExportToXls);
            this.ImportFromDbfCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromDbf, this.CanImportFromDbf);
            this.ExportToDbfCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToDbf, this.CanExportToDbf);
            // Dismissing warnings has no async work and no precondition, so a plain
            // DelegateCommand without a predicate is used.
            this.DismissWarningsCommand = new DelegateCommand(this.OnDismissWarnings);
        }

        public AsyncDelegateCommand DeleteAllCustomersCommand { get; }
        public AsyncDelegateCommand ImportFromXlsCommand { get; }
        public AsyncDelegateCommand ExportToXlsCommand { get; }
        public AsyncDelegateCommand ImportFromCsvCommand { get; }
        public AsyncDelegateCommand ExportToCsvCommand { get; }
        public AsyncDelegateCommand ImportFromDbfCommand { get; }
        public AsyncDelegateCommand ExportToDbfCommand { get; }
        public ICommand DismissWarningsCommand { get; }

        /// <summary>
        /// Private setter; when its change notification arrives, OnPropertyChanged below asks every
        /// async command to re-query its can-execute state.
        /// </summary>
        public bool IsDataTransportInProgress
        {
            get => isDataTransportInProgress;
            private set => SetValue(ref isDataTransportInProgress, value);
        }

        /// <summary>
        /// Computed from Warnings, so it raises no notification of its own and OnPropertyChanged
        /// raises it instead. A null collection gives null &gt; 0, which is false, so both null and
        /// an empty collection read as false.
        /// </summary>
        public bool HasWarnings => Warnings?.Count() > 0;

        public IReadOnlyCollection<Warning> Warnings
        {
            get => warnings;
            set => SetValue(ref warnings, value);
        }

        /// <summary>
        /// Adds dependent updates to the base notification: a change in IsDataTransportInProgress
        /// re-queries all seven async commands, and a change in Warnings announces HasWarnings.
        /// </summary>
        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            switch (propertyName)
            {
                case nameof(IsDataTransportInProgress):
                    {
                        ImportFromCsvCommand.RaiseCanExecuteChanged();
                        ExportToCsvCommand.RaiseCanExecuteChanged();
                        ImportFromXlsCommand.RaiseCanExecuteChanged();
                        ExportToXlsCommand.RaiseCanExecuteChanged();
                        ImportFromDbfCommand.RaiseCanExecuteChanged();
                        ExportToDbfCommand.RaiseCanExecuteChanged();
                        DeleteAllCustomersCommand.RaiseCanExecuteChanged();
                        break;
                    }

                case nameof(Warnings):
                    {
                        this.RaisePropertyChanged(nameof(this.HasWarnings));
                        break;
                    }
            }
        }

        /// <summary>
        /// Works in two phases that share one CancellationTokenSource. It first fetches all
        /// accounts under a cancellable activity, then, after explicit confirmation, deletes them
        /// one by one under a progress activity. Cancelling in either phase returns quietly. Any
        /// other failure is logged and shown as a notification, and accounts deleted before that
        /// point stay deleted.
        /// </summary>
        private async Task OnDeleteAllCustomers()
        {
            // Stays null until the activity is raised, so the catch blocks use ?. in case
            // RaiseActivityAsync itself threw.
            IActivityTerminationToken getCustomersActivityToken = null;
            var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;

            IList<CustomerDto> customers;
            long customersCount;

            try
            {
                var activityContext = new ActivityContext("Počkajte prosím, získavam zákaznícke účty.", "Zrušiť", cts);
                getCustomersActivityToken = await interactionService.RaiseActivityAsync(activityContext);
                // Task.Run moves the fetch off the calling thread; the token comes from the same
                // source handed to the activity context, so cancelling ends the fetch with
                // OperationCanceledException.
                var getCustomerQueryResult = await Task.Run(() => customerService.GetAll(cancellationToken));
                
                customers = getCustomerQueryResult.Items;
                // The count comes from the query result, and both the confirmation text and the
                // delete loop use it.
                customersCount = getCustomerQueryResult.Count;

                getCustomersActivityToken.TerminateActivity();
            }
            catch (OperationCanceledException)
            {
                getCustomersActivityToken?.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                getCustomersActivityToken?.TerminateActivity();

                const string msg = "Nastala chyba pri získavaní zákazníckych účtov";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await interactionService.RaiseNotificationAsync(notification);

                return;
            }

            // With nothing to delete, the user gets a notification and no confirmation is asked.
            if (customersCount == 0)
            {
                var notification = new NotificationContext()
                {
                    Title = "Vymazanie zákazníckych účtov",
                    Message = "Nenašli sa žiadne zákaznícke účty na vymazanie.",
                    ConfirmationActionName = "Hotovo"
                };

                await interactionService.RaiseNotificationAsync(notification);
                return;
            }

            // Shows the fetched count so the user confirms the exact number about to be removed.
            string activationMessage = $"Naozaj si prajete vymazať všetky zákaznícke účty? Ich počet je {customersCount}. Táto operácia je nevratná.";

            var confirmationContext = new ConfirmationContext()
            {
                Title = "Upozornenie",
                Message = activationMessage,
                Buttons = ConfirmationButtons.Yes | ConfirmationButtons.Cancel,
                PositiveActionName = "Áno, vymazať",
                CancelActionName = "Zrušiť"
            };

            // The answer is nullable and only true proceeds, so a refusal (false) and a dismissed
            // dialog (null) both leave every account in place.
            bool? shouldDeleteAll = await interactionService.RaiseConfirmationAsync(confirmationContext);

            if (shouldDeleteAll != true)
            {
                return;
            }

            // Reuses cts from the fetch phase, so this activity's Cancel button cancels the same
            // token that each Delete call receives.
            var progressContext = new ActivityContext("Zákaznícke účty sa odstraňujú..", "Zrušiť", cts);
            var progressToken = await interactionService.RaiseProgressActivityAsync(progressContext);

            var progress = progressToken.Progress;

            try
            {
                // Progress is reported before each delete with the zero-based index, so for 3
                // accounts the reports are 0/3, 1/3 and 2/3 and the activity closes after the last
                // delete.
                for (int i = 0; i < customersCount; i++)
                {
                    progress.Report(ProgressValue.Create(i, customersCount));

                    var customer = customers[i];
                    // Deletes are sent one at a time, each awaited and keyed by CardId; an
                    // exception stops the loop, and earlier deletions stay in effect.
                    await Task.Run(() => customerService.Delete(customer.CardId, cancellationToken));
                }

                progressToken.TerminateActivity();

                await interactionService.RaiseSnackbarAsync("Zákaznícke účty boli úspešne vymazané.");
            }
            catch (OperationCanceledException)
            {
                progressToken.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                progressToken.TerminateActivity();

                const string msg = "Nastala chyba pri odstraňovaní zákazníckych účtov";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await interactionService.RaiseNotificationAsync(notification);

                return;
            }
        }

        /// <summary>
        /// Depends only on the setting.
        /// </summary>
        private bool CanDeleteAllCustomers() => enableDeleteAll;

        /// <summary>
        /// DBF data lives in the configured data directory rather than a picked file, so a blank or
        /// whitespace setting stops the export with a notification. The success snackbar offers to
        /// open that directory.
        /// </summary>
        private async Task OnExportToDbf()
        {
            var outputDirectory = this.settings.DataDirectoryPath;

            if (string.IsNullOrWhiteSpace(outputDirectory))
            {
                var notification = new NotificationContext()
                {
                    Title = "Chýbajúce konfiguračné nastavenie",
                    Message = "Prosím nastavte cestu k DBF súboru.",
                    ConfirmationActionName = "Potvrdiť"
                };

                await this.interactionService.RaiseNotificationAsync(notification);
                return;
            }

            // The factory turns the directory into a repository; this method only passes the path
            // on.
            ICustomerRepository repository = repositoryFactory.GetFromDbfDirectory(outputDirectory);
            var successSnackbar = SnackbarContext.WithFileOpenAction($"Zákaznícke účty boli úspešne exportované.", outputDirectory, "OTVORIŤ ADRESÁR");
            await DoExport(repository, successSnackbar);
        }

        private bool CanExportToDbf() => !IsDataTransportInProgress && enableExportToDBF;

        /// <summary>
        /// Asks for a target file through a save dialog that proposes a default name; closing the
        /// dialog without a choice ends the command with nothing written.
        /// </summary>
        private async Task OnExportToXls()
        {
            const string filterLabel = "Súbory Microsoft Excel (.xls)";
            const string filterExtension = "XLS";

            const string dialogTitle = "Zvoľte Excel súbor pre export zákazníckych účtov";

            var fileExtensionFilter = new FileExtensionFilter(filterLabel, filterExtension);

            if (!this.fileInteractionService.RaiseSaveFileDialog(out string filePath, dialogTitle, "zakznici.xls", fileExtensionFilter))
            {
                return;
            }

            var repository = repositoryFactory.GetFromXlsFile(filePath);
            var successSnackbar = SnackbarContext.WithFileOpenAction($"Zákaznícke účty boli úspešne exportované.", filePath, "OTVORIŤ");
            await DoExport(repository, successSnackbar);
        }

        private bool CanExportToXls() => !IsDataTransportInProgress && enableExportToExcel;

        /// <summary>
        /// Shared by the Excel and DBF exports. It fetches every account from the API, converts
        /// each DTO with ToModel, and passes the resulting array to the repository's ReplaceAll.
        /// The caller supplies the success snackbar so each format can offer its own open action.
        /// </summary>
        private async Task DoExport(ICustomerRepository repository, SnackbarContext successSnackbar)
        {
            var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;

            var activityContext = new ActivityContext("Exportujem zákaznícke účty", "Zrušiť", cts);
            var activityToken = await interactionService.RaiseActivityAsync(activityContext);

            try
            {
                var customersQueryResult = await Task.Run(() => customerService.GetAll(cancellationToken));

                // ToArray forces the lazy Select to run here, inside its own Task.Run, so
                // conversion errors surface before the repository is written rather than during
                // ReplaceAll.
                var customers = await Task.Run(() => customersQueryResult
                    .Items
                    .Select(i => i.ToModel())
                    .ToArray());

                await Task.Run(() => repository.ReplaceAll(customers, cancellationToken));

                activityToken.TerminateActivity();

                await interactionService.RaiseSnackbarAsync(successSnackbar);
            }
            catch (OperationCanceledException)
            {
                activityToken.TerminateActivity();
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                const string msg = "Nastala chyba pri exportovaní zákazníckych účtov.";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Reads the chosen CSV through the CSV service, with progress reported to the activity,
        /// then summarises the created and updated counts in a snackbar. The single catch closes
        /// the activity, logs the exception and shows a notification.
        /// </summary>
        private async Task OnImportFromCsv()
        {
            const string filterLabel = "Súbory znakmi oddelené hodnoty (.csv)";
            const string filterExtension = "CSV";
            const string activityMessage = "Prebieha import zákazníckych účtov.";

            // Semicolon-separated, the same separator the CSV export uses, so files written by the
            // export can be read back here.
            const char separatorChar = ';';

            const string dialogTitle = "Zvoľte CSV súbor pre import zákazníckych účtov";

            var fileExtensionFilter = new FileExtensionFilter(filterLabel, filterExtension);

            if (!this.fileInteractionService.RaiseOpenFileDialog(out string filePath, dialogTitle, fileExtensionFilter))
            {
                return;
            }

            var cts = new CancellationTokenSource();
            var activityContext = new ActivityContext(activityMessage, "Zrušiť", cts);
            var activityToken = await interactionService.RaiseProgressActivityAsync(activityContext);

            try
            {
                // Task.Run with an async lambda returns a proxy task that completes only when the
                // inner import task does, so the await covers the whole import.
                ICustomerCsvImportResult result = await Task.Run(() => customerCsvService.ImportFromCsvAsync(filePath, separatorChar, activityToken.Progress, cts.Token));
                string message = ComposeSummaryMessage(result);

                activityToken.TerminateActivity();

                await interactionService.RaiseSnackbarAsync(message);
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                const string msg = "Nastala chyba pri importovaní zákazníckych účtov.";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = Constants.ActionNames.Confirm,
                };

                await interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Builds one line for each non-zero count; for 2 created and 0 updated, the text is the
        /// single created line. When IsEmpty returns true, a fixed message is returned instead.
        /// </summary>
        private string ComposeSummaryMessage(ICustomerCsvImportResult result)
        {
            if (result.IsEmpty())
            {
                return "Žiadne údaje neboli aktualizované.";
            }

            StringBuilder message = new StringBuilder();

            if (result.CreatedCustomersCount > 0)
            {
                message.AppendLine($"Počet vytvorených zákazníckych účtov: {result.CreatedCustomersCount}");
            }

            if (result.UpdatedCustomersCount > 0)
            {
                message.AppendLine($"Počet aktualizovaných zákazníckych účtov: {result.UpdatedCustomersCount}");
            }

            return message.ToString();
        }

        private bool CanImportFromCsv() => !IsDataTransportInProgress && enableImportFromCsv;

        private async Task OnExportToCsv()
        {
            const string filterLabel = "Súbory znakmi oddelené hodnoty (.csv)";
            const string filterExtension = "CSV";
            const string activityMessage = "Prebieha export zákazníckych účtov.";

            const char separatorChar = ';';

            const string dialogTitle = "Zvoľte CSV súbor pre export zákazníckych účtov";

            var fileExtensionFilter = new FileExtensionFilter(filterLabel, filterExtension);

            // Save dialog with a default file name; backing out of it ends the command before any
            // activity is raised.
            if (!this.fileInteractionService.RaiseSaveFileDialog(out string filePath, dialogTitle, "zakznici.csv", fileExtensionFilter))
            {
                return;
            }

            var cts = new CancellationTokenSource();
            var activityContext = new ActivityContext(activityMessage, "Zrušiť", cts);
            var activityToken = await interactionService.RaiseProgressActivityAsync(activityContext);

            try
            {
                // As with the import, the awaited Task.Run covers the whole async export, and
                // cts.Token is the same token the activity's Cancel button controls.
                await Task.Run(() => customerCsvService.ExportToCsvAsync(filePath, separatorChar, activityToken.Progress, cts.Token));
                activityToken.TerminateActivity();

                var successSnackbar = SnackbarContext.WithFileOpenAction("Zákaznícke účty boli úspešne exportované.", filePath, Constants.ActionNames.Open);
                await interactionService.RaiseSnackbarAsync(successSnackbar);
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                const string msg = "Nastala chyba pri exportovaní zákazníckych účtov.";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = Constants.ActionNames.Confirm,
                };

                await interactionService.RaiseNotificationAsync(notification);
            }
        }

        private bool CanExportToCsv() => !IsDataTransportInProgress && enableExportToCsv;

        /// <summary>
        /// Reads from the same configured directory the DBF export writes to; a blank setting stops
        /// it with the same notification.
        /// </summary>
        private async Task OnImportFromDbf()
        {
            var outputDirectory = this.settings.DataDirectoryPath;

            if (string.IsNullOrWhiteSpace(outputDirectory))
            {
                var notification = new NotificationContext()
                {
                    Title = "Chýbajúce konfiguračné nastavenie",
                    Message = "Prosím nastavte cestu k DBF súboru.",
                    ConfirmationActionName = "Potvrdiť"
                };

                await this.interactionService.RaiseNotificationAsync(notification);
                return;
            }

            ICustomerRepository repository = repositoryFactory.GetFromDbfDirectory(outputDirectory);

            await DoImport(repository);
        }

        private bool CanImportFromDbf() => !IsDataTransportInProgress && enableImportFromDBF;

        /// <summary>
        /// Picks the source workbook with an open dialog; a cancelled dialog ends the command
        /// before any repository is created.
        /// </summary>
        private async Task OnImportFromXls()
        {
            const string filterLabel = "Súbory Microsoft Excel (.xls)";
            const string filterExtension = "XLS";
            
            const string dialogTitle = "Zvoľte Excel súbor pre import zákazníckych účtov";

            var fileExtensionFilter = new FileExtensionFilter(filterLabel, filterExtension);

            if (!this.fileInteractionService.RaiseOpenFileDialog(out string inputFilePath, dialogTitle, fileExtensionFilter))
            {
                return;
            }

            var repository = repositoryFactory.GetFromXlsFile(inputFilePath);

            await DoImport(repository);
        }

        private bool CanImportFromXls() => !IsDataTransportInProgress && enableImportFromExcel;

        /// <summary>
        /// Wraps DoImportImpl with error handling. Cancellation is swallowed, and any other
        /// exception, including the duplicate-card error from DoImportImpl, is logged and shown as
        /// a notification.
        /// </summary>
        private async Task DoImport(ICustomerRepository repository)
        {
            var cts = new CancellationTokenSource();
            var cancellationToken = cts.Token;

            try
            {
                await DoImportImpl(repository, cancellationToken);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                const string msg = "Nastala chyba pri importovaní zákazníckych účtov";
                logger.LogError(ex, msg);

                var notification = new NotificationContext()
                {
                    Title = msg,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť",
                };

                await interactionService.RaiseNotificationAsync(notification);
            }
        }

        /// <summary>
        /// Loads all rows from the repository, rejects the whole input if any card id repeats, then
        /// sends each valid row to the API as an update keyed by card id, reporting progress as it
        /// goes.
        /// </summary>
        private async Task DoImportImpl(ICustomerRepository repository, CancellationToken cancellationToken)
        {
            // The domestic currency label is fetched before any row is read because it is passed
            // to the repository's GetAll.
            string domesticCurrency = await this.currencyService.GetDomesticCurrencyLabel(cancellationToken);

            IList<Customer> customers = await repository.GetAll(domesticCurrency, cancellationToken);

            // Rows whose HasErrors flag is set are dropped here, but the duplicate check below
            // still looks at every row.
            var validItems = customers.Where(c => !c.HasErrors).ToList();

            // The check groups all rows by CardId, so two rows with the same card stop the import
            // before any update is sent, even when one of them has errors. Only the first
            // duplicate key is named in the message.
            var duplicateItem = customers.Duplicates(c => c.CardId).FirstOrDefault();

            if (duplicateItem != null)
            {
                throw new InvalidOperationException($"Bolo nájdených viacero zákazníckych účtov s číslom karty '{duplicateItem.Key}'");
            }

            // The count and the loop below use only the valid rows, so rows with errors are not
            // sent.
            int customersCount = validItems.Count;

            // Zero valid rows, for example when every row has errors, ends with a notification and
            // no progress activity.
            if (customersCount == 0)
            {
                var notification = new NotificationContext()
                {
                    Title = "Import zákazníckych účtov",
                    Message = "Nenašli sa žiadne zákaznícke účty.",
                    ConfirmationActionName = "Hotovo"
                };

                await interactionService.RaiseNotificationAsync(notification);
                return;
            }

            string activityMessage = $"Importujem zákaznícke účty..";
            // This progress activity is raised from a message alone, without a cancellation
            // source.
            var progressToken = await interactionService.RaiseProgressActivityAsync(activityMessage);

            var progress = progressToken.Progress;

            for (int i = 0; i < customersCount; i++)
            {
                Customer customer = validItems[i];
                var customerDto = CustomerDto.Create(customer);

                // Reported before each update with the zero-based index, as in the delete loop.
                progress.Report(ProgressValue.Create(i, customersCount));

                try
                {
                    // Updates are sent one at a time. On failure the activity is closed before
                    // rethrowing so DoImport can show the error, and rows already updated stay
                    // updated.
                    await customerService.Update(customer.CardId, customerDto, cancellationToken);
                }
                catch (Exception)
                {
                    progressToken.TerminateActivity();
                    throw;
                }
            }

            progressToken.TerminateActivity();

            await interactionService.RaiseSnackbarAsync("Zákaznícke účty boli úspešne importované.");
        }

        /// <summary>
        /// Setting Warnings to null makes HasWarnings false through the Warnings change
        /// notification.
        /// </summary>
        private void OnDismissWarnings()
        {
            this.Warnings = null;
        }
    }
}
