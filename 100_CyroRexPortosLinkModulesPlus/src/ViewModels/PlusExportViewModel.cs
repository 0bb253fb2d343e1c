/*
 * Drives a stock view that exports stock data to Excel or CSV files, imports such files as bulk
 * changes, and deletes selected categories of stock data. Flags read from module settings gate
 * each of these actions. The file actions get a path from the file dialog service and pass it,
 * with one of the two format services, to a shared export or import routine. Import and delete
 * both build a delta context from the current stock, show its pending changes in a confirmation
 * dialog, and only then hand it to the synchronizer. Long steps run on the thread pool under a
 * progress activity that owns the cancellation source for that work, and failures are logged and
 * shown as notifications.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.Portos.Link.Modules.Plus.Services;
using CyroRex.Portos.Link.Modules.Plus.Services.Csv;
using CyroRex.Portos.Link.Modules.Plus.Services.Xls;
using CyroRex.Portos.Link.Shared.Models;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus.ViewModels
{
    internal sealed class PlusExportViewModel : JournalNavigationActiveAwareViewModelBase, IPlusExportViewModel
    {
        /// <summary>
        /// The five enable flags are written only by ApplyModuleSettings. Each one backs the
        /// can-execute state of one command, so a settings change turns the matching actions on or
        /// off.
        /// </summary>
        private bool isExportToCsvEnabled;
        private bool isImportFromCsvEnabled;
        private bool isExportToExcelEnabled;
        private bool isImportFromExcelEnabled;
        private bool isDeleteAllEnabled;
        private readonly IInteractionService interactionService;
        private readonly IDialogService dialogService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly IStockContextProvider stockContextProvider;
        private readonly IStockContextSynchronizer stockContextSynchronizer;
        private readonly IStockDeltaContextBuilderFactory stockDeltaContextBuilderFactory;
        private readonly ICsvStockService csvService;
        /// <summary>
        /// Held as the concrete type but passed wherever an ISyncStockService is expected, as
        /// csvService is, so the two formats share the same export and import code.
        /// </summary>
        private readonly XlsStockService xlsService;
        private readonly IReadOnlyAppSettings appSettings;
        private readonly global::Microsoft.Extensions.Logging.ILogger logger;
        /// <summary>
        /// Returned by the settings change registration in the constructor. Disposing it in Dispose
        /// stops ApplyModuleSettings from being called on this instance.
        /// </summary>
        private readonly IDisposable appSettingsChangeToken;
        /// <summary>
        /// Lets Dispose(bool) run its body once, so the change token is disposed at most once even
        /// if Dispose is called repeatedly.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Throws ArgumentNullException for any null dependency before any command or subscription
        /// is created, then presets the delete categories, wires the commands and applies the
        /// current settings.
        /// </summary>
        public PlusExportViewModel(
            ILoggerFactory loggerFactory,
            IReadOnlyAppSettings appSettings,
            IInteractionService interactionService,
            IDialogService dialogService,
            IFileInteractionService fileInteractionService,
            IStockContextProvider stockContextProvider,
            IStockContextSynchronizer stockContextSynchronizer,
            IStockDeltaContextBuilderFactory stockDeltaContextBuilderFactory,
            IDeleteStockOptionsViewModel deleteOptions,
            ICsvStockService csvService,
            XlsStockService xlsService)
            : base(validator: null)
        {
            if (loggerFactory is null) throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<PlusExportViewModel>();

            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            this.fileInteractionService = fileInteractionService ?? throw new ArgumentNullException(nameof(fileInteractionService));
            this.stockContextProvider = stockContextProvider ?? throw new ArgumentNullException(nameof(stockContextProvider));
            this.stockContextSynchronizer = stockContextSynchronizer ?? throw new ArgumentNullException(nameof(stockContextSynchronizer));
            this.stockDeltaContextBuilderFactory = stockDeltaContextBuilderFactory ?? throw new ArgumentNullException(nameof(stockDeltaContextBuilderFactory));
            this.csvService = csvService ?? throw new ArgumentNullException(nameof(csvService));
            this.xlsService = xlsService ?? throw new ArgumentNullException(nameof(xlsService));
            DeleteOptions = deleteOptions ?? throw new ArgumentNullException(nameof(deleteOptions));
            // Preselects all three delete categories, which DeleteOptions.GetModel later turns
            // into the mask used by CanDeleteAllPlus and OnDeleteAllPlus.
            DeleteOptions.ArticleCategories = true;
            DeleteOptions.Plus = true;
            DeleteOptions.Stocks = true;

            // ObservesCanExecute makes each file command's CanExecute return the observed flag and
            // raise CanExecuteChanged when that property changes, so no separate can-execute
            // method is needed.
            ExportToXlsCommand = new DelegateCommand(OnExportToXls)
                .ObservesCanExecute(() => IsExportToExcelEnabled);
            ExportToCsvCommand = new DelegateCommand(OnExportToCsv)
                .ObservesCanExecute(() => IsExportToCsvEnabled);
            ImportFromXlsCommand = new DelegateCommand(OnImportFromXls)
                .ObservesCanExecute(() => IsImportFromExcelEnabled);
            ImportFromCsvCommand = new DelegateCommand(OnImportFromCsv)
                .ObservesCanExecute(() => IsImportFromCsvEnabled);
            // Delete depends on two conditions, so it uses CanDeleteAllPlus and is re-queried when
            // IsDeleteAllEnabled changes and through the observation of DeleteOptions, which lets
            // the command follow category selection.
            var deleteAllPlusCommand = new DelegateCommand(OnDeleteAllPlus, CanDeleteAllPlus);
            DeleteAllPlusCommand = deleteAllPlusCommand
                .ObservesPropertyChanged(DeleteOptions)
                .ObservesProperty(() => IsDeleteAllEnabled);

            // Registers ApplyModuleSettings for later settings changes, then calls it once so the
            // flags hold current values right away instead of their false defaults.
            appSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(ApplyModuleSettings);
            ApplyModuleSettings();
        }

        public IDeleteStockOptionsViewModel DeleteOptions { get; }

        public bool IsExportToCsvEnabled
        {
            get => isExportToCsvEnabled;
            private set => SetProperty(ref isExportToCsvEnabled, value);
        }

        public bool IsImportFromCsvEnabled
        {
            get => isImportFromCsvEnabled;
            private set => SetProperty(ref isImportFromCsvEnabled, value);
        }

        public bool IsExportToExcelEnabled
        {
            get => isExportToExcelEnabled;
            private set => SetProperty(ref isExportToExcelEnabled, value);
        }

        public bool IsImportFromExcelEnabled
        {
            get => isImportFromExcelEnabled;
            private set => SetProperty(ref isImportFromExcelEnabled, value);
        }

        public bool IsDeleteAllEnabled
        {
            get => isDeleteAllEnabled;
            private set => SetProperty(ref isDeleteAllEnabled, value);
        }

        public ICommand ExportToCsvCommand { get; }
        public ICommand ExportToXlsCommand { get; }
        public ICommand ImportFromCsvCommand { get; }
        public ICommand ImportFromXlsCommand { get; }
        public ICommand DeleteAllPlusCommand { get; }

        public string Title => "Tovar";

        /// <summary>
        /// Reads a fresh settings snapshot on each call and copies its CSV, Excel and delete-all
        /// switches into the enable properties. Because the setters go through SetProperty, bound
        /// views and the observing commands are told about the new values.
        /// </summary>
        private void ApplyModuleSettings()
        {
            var settings = appSettings.GetModuleSettings();

            IsExportToCsvEnabled = settings.Csv.IsExportEnabled;
            IsImportFromCsvEnabled = settings.Csv.IsImportEnabled;

            IsExportToExcelEnabled = settings.Xls.IsExportEnabled;
            IsImportFromExcelEnabled = settings.Xls.IsImportEnabled;

            IsDeleteAllEnabled = settings.IsDeleteAllEnabled;
        }

        /// <summary>
        /// Offers .xlsx and .xls filters with a default file name and an overwrite prompt. If the
        /// dialog returns false nothing happens; otherwise the export is started and not awaited,
        /// so this handler returns at once.
        /// </summary>
        private void OnExportToXls()
        {
            var options = new SaveFileDialogOptions("Zvoľte Excel súbor pre export skladu")
            {
                FileName = "tovary.xlsx",
                OverwritePrompt = true,
            }
            .AddXlsxExtensionFilter()
            .AddXlsExtensionFilter();

            if (fileInteractionService.RaiseSaveFileDialog(options, out string? filePath))
            {
                ExportAsync(xlsService, filePath);
            }
        }

        /// <summary>
        /// Same flow as OnExportToXls, but with CSV and TSV filters, and the path goes to
        /// csvService.
        /// </summary>
        private void OnExportToCsv()
        {
            var options = new SaveFileDialogOptions("Zvoľte CSV súbor pre export skladu")
            {
                FileName = "tovary.csv",
                OverwritePrompt = true,
            }
            .AddCsvExtensionFilter()
            .AddTsvExtensionFilter();

            if (fileInteractionService.RaiseSaveFileDialog(options, out string? filePath))
            {
                ExportAsync(csvService, filePath);
            }
        }

        /// <summary>
        /// Async void because command handlers start it without awaiting, so all outcome reporting
        /// happens here through the interaction service. The progress has two stages: first the
        /// stock context is read, then the chosen service writes it to the file.
        /// </summary>
        private async void ExportAsync(ISyncStockService service, string fileOrDirectoryPath)
        {
            if (service is null) throw new ArgumentNullException(nameof(service));

            // The same source goes into the activity options, so cancelling from the progress
            // activity cancels the token used by both background steps.
            var cts = new System.Threading.CancellationTokenSource();
            System.Threading.CancellationToken cancellationToken = cts.Token;

            var activityOpts = new ActivityOptions("Exportujem sklad ...", cancellationTokenSource: cts);
            IProgressActivityTerminationToken progressActivityToken = await interactionService
                .RaiseProgressActivityAsync(activityOpts)
                .ConfigureAwait(true);

            // Splits the activity's progress into two stages, so loading reports through its
            // stage's progress and ReportNextStage moves the display on to the file-writing stage.
            var progressAdapter = new MultiStageProgressUpdateAdapter(
                stagesCount: 2,
                progress: progressActivityToken.Progress);

            try
            {
                // Task.Run keeps loading off the UI thread, and ConfigureAwait(true) resumes on
                // the captured context, so the later activity and snackbar calls run there.
                IStockContext stockContext = await System.Threading.Tasks.Task
                    .Run(() => stockContextProvider
                        .GetStockContextAsync(
                            progressAdapter.CreateProgressForStage("Získavam údaje skladu"),
                            cancellationToken))
                    .ConfigureAwait(true);

                progressAdapter.ReportNextStage("Exportujem sklad do súboru.");

                await System.Threading.Tasks.Task
                    .Run(() => service
                        .ExportAsync(fileOrDirectoryPath, stockContext, cancellationToken))
                    .ConfigureAwait(true);

                // Ends the activity before the snackbar, so the progress view is closed when the
                // success message with its open-file action appears.
                progressActivityToken.TerminateActivity();

                SnackbarOptions snackOpts = SnackbarOptions.WithFileOpenAction(
                    "Údaje boli úspešne exportované",
                    fileOrDirectoryPath,
                    "Otvoriť");

                interactionService.RaiseSnackbarAsync(snackOpts);
            }
            catch (OperationCanceledException)
            {
                progressActivityToken.TerminateActivity();
            }
            catch (Exception e)
            {
                // Any other failure ends the activity, logs the exception with the title as its
                // message, and shows the exception to the user in a notification.
                progressActivityToken.TerminateActivity();

                const string requestTitle = "Nastala chyba pri exportovaní skladu.";

                logger.LogError(e, requestTitle);

                var requestOpts = new NotificationOptions(
                    title: requestTitle,
                    exception: e!,
                    buttonCaption: default);

                interactionService.RaiseNotificationAsync(requestOpts);
            }
        }

        private void OnImportFromXls()
        {
            var options = new SelectFileDialogOptions("Zvoľte Excel súbor pre import skladu")
            .AddXlsxExtensionFilter()
            .AddXlsExtensionFilter();

            if (fileInteractionService.RaiseSelectFileDialog(options, out string? filePath))
            {
                ImportAsync(xlsService, filePath);
            }
        }

        private void OnImportFromCsv()
        {
            var options = new SelectFileDialogOptions("Zvoľte CSV súbor pre import skladu")
               .AddCsvExtensionFilter()
               .AddTsvExtensionFilter();

            if (fileInteractionService.RaiseSelectFileDialog(options, out string? filePath))
            {
                ImportAsync(csvService, filePath);
            }
        }

        /// <summary>
        /// Runs in two phases with separate activities: first it builds a delta context from the
        /// current stock and the chosen file, then, after the user confirms, it synchronizes that
        /// context. Both phases share the cancellation source created here.
        /// </summary>
        private async void ImportAsync(ISyncStockService service, string fileOrDirectoryPath)
        {
            if (service is null) throw new ArgumentNullException(nameof(service));

            var cts = new System.Threading.CancellationTokenSource();
            System.Threading.CancellationToken cancellationToken = cts.Token;

            var activityOpts = new ActivityOptions("Získavam aktuálny stav skladu.",
                cancellationTokenSource: cts);

            IProgressActivityTerminationToken loadDataProgressActivityToken = (await interactionService
                .RaiseProgressActivityAsync(activityOpts)
                .ConfigureAwait(true))!;

            // Stays null until the second phase starts, so the catch blocks' null-conditional
            // calls reach only the activity that is still open.
            IMultiStageProgressActivityTerminationToken? importProgressActivityToken = default;

            try
            {
                IStockDeltaContext stockDeltaContext = await System.Threading.Tasks.Task
                    .Run(async () =>
                    {
                        // ConfigureAwait(false) is used because this lambda already runs on the
                        // thread pool and nothing after it needs the UI context.
                        IStockDeltaContextBuilder contextBuilder = await stockDeltaContextBuilderFactory
                            .CreateAsync(
                                loadDataProgressActivityToken.Progress,
                                cancellationToken)
                            .ConfigureAwait(false);

                        // Sets the loading progress to 100 percent before the file is read,
                        // because BindTo is given no progress object.
                        loadDataProgressActivityToken.Progress.Report(new ProgressUpdate(valuePercentage: 100, message: "Spracúvam obsah súboru."));

                        // The format service reads the file into the builder created from current
                        // stock data, and Build then produces the delta context the rest of the
                        // method inspects.
                        service.BindTo(fileOrDirectoryPath, contextBuilder);

                        return contextBuilder.Build();
                    },
                    cancellationToken)
                    .ConfigureAwait(true);

                loadDataProgressActivityToken.TerminateActivity();
                // Clears the reference once the activity is ended, so the catch blocks skip it and
                // the loading activity is never ended twice.
                loadDataProgressActivityToken = default!;

                // When nothing is pending in any category, the user is told whether the imported
                // data had no records or only no changes, and no dialog or synchronization
                // follows.
                if (false == stockDeltaContext.ContainsPendingItem(StockContextMaskOptions.All))
                {
                    string requestMessage = stockDeltaContext.IsEmpty()
                      ? "Importované údaje sú prázdne a neobsahujú žiadne záznamy."
                      : "Importované údaje neobsahujú žiadne zmeny, ktoré by mali byť v systéme aktualizované.";

                    const string requestTitle = "Žiadne údaje na aktualizáciu.";

                    var requestOpts = new NotificationOptions(title: requestTitle, message: requestMessage, buttonCaption: default);
                    interactionService.RaiseNotificationAsync(requestOpts);
                    return;
                }

                var dialogOpts = new StockDeltaContextConfirmationDialogOptions(
                    title: "Naozaj si prajete spustiť hromadnú úpravu skladu?",
                    description: "Táto operácia je nevratná.",
                    stockDeltaContext: stockDeltaContext,
                    positiveActionName: "Áno, viem čo robím, pokračovať");

                // Declining the confirmation returns with no changes made; the loading activity
                // was already closed above.
                if (!await dialogService
                        .ShowStockDeltaContextConfirmationAsync(dialogOpts)
                        .ConfigureAwait(true))
                {
                    return;
                }

                // Reuses activityOpts, so the second activity has the same title and the same
                // cancellation source as the first.
                importProgressActivityToken = await interactionService
                    .RaiseMultiStageProgressActivityAsync(activityOpts)
                    .ConfigureAwait(true);

                await System.Threading.Tasks.Task
                    .Run(() => stockContextSynchronizer.SynchronizeAsync(
                        stockDeltaContext,
                        importProgressActivityToken!.Progress,
                        cancellationToken))
                    .ConfigureAwait(true);

                importProgressActivityToken!.TerminateActivity();
                // Cleared after it is ended, for the same reason as the loading token.
                importProgressActivityToken = default;

                interactionService.RaiseSnackbarAsync("Údaje boli úspešne importované");
            }
            catch (OperationCanceledException)
            {
                loadDataProgressActivityToken?.TerminateActivity();
                importProgressActivityToken?.TerminateActivity();
            }
            catch (Exception e)
            {
                loadDataProgressActivityToken?.TerminateActivity();
                importProgressActivityToken?.TerminateActivity();

                const string requestTitle = "Nastala chyba pri importovaní skladu.";

                logger.LogError(e, requestTitle);

                var requestOpts = new NotificationOptions(
                    title: requestTitle,
                    exception: e!,
                    buttonCaption: default);

                interactionService.RaiseNotificationAsync(requestOpts);
            }
        }

        /// <summary>
        /// Builds a delta context from current stock, marks everything in the chosen categories for
        /// deletion, asks for confirmation and then synchronizes. The mask is read once at the
        /// start, so changing categories while this runs does not affect this run.
        /// </summary>
        private async void OnDeleteAllPlus()
        {
            StockContextMaskOptions options = DeleteOptions.GetModel();
            var cts = new System.Threading.CancellationTokenSource();
            System.Threading.CancellationToken cancellationToken = cts.Token;
            var activityOpts = new ActivityOptions("Získavam aktuálny stav skladu.",
                cancellationTokenSource: cts);

            IProgressActivityTerminationToken loadDataProgressActivityToken = (await interactionService
                .RaiseProgressActivityAsync(activityOpts)
                .ConfigureAwait(true))!;

            IStockDeltaContext stockDeltaContext;

            try
            {
                // This await has no ConfigureAwait, so by default it resumes on the captured
                // context, as the other UI-bound awaits do.
                stockDeltaContext = await System.Threading.Tasks.Task
                   .Run(async () =>
                   {
                       IStockDeltaContext stockDeltaContext = (await stockDeltaContextBuilderFactory
                           .CreateAsync(
                               loadDataProgressActivityToken.Progress,
                               cancellationToken))
                           .Build();

                       // Marks the built context itself, so the confirmation dialog and the
                       // synchronizer both work with the same set of deletions.
                       stockDeltaContext.MarkAllForDelete(options);

                       return stockDeltaContext;
                   },
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation or failure while loading ends the method here. The code after the
                // try therefore runs only with a fully built context and with its activity still
                // open.
                loadDataProgressActivityToken.TerminateActivity();
                return;
            }
            catch (Exception e)
            {
                loadDataProgressActivityToken.TerminateActivity();

                const string requestTitle = "Nastala chyba pri získavaní údajov skladu";
                logger.LogError(e, requestTitle);

                var requestOpts = new NotificationOptions(
                    title: requestTitle,
                    exception: e!,
                    buttonCaption: "Potvrdiť");

                interactionService.RaiseNotificationAsync(requestOpts);
                return;
            }

            // The loading activity is closed here on success, while each catch above closes it on
            // its own path.
            loadDataProgressActivityToken.TerminateActivity();

            // Checks only the chosen categories. If none of them has a pending item after marking,
            // the user gets a notice and nothing is deleted.
            if (false == stockDeltaContext.ContainsPendingItem(options))
            {
                const string requestTitle = "Žiadne údaje na vymazanie.";
                const string requestMessage = "Vo zvolených kategóriach neboli nájdené žiadne údaje na vymazanie.";
                var requestOpts = new NotificationOptions(title: requestTitle, message: requestMessage, buttonCaption: default);
                interactionService.RaiseNotificationAsync(requestOpts);
                return;
            }

            var dialogOpts = new StockDeltaContextConfirmationDialogOptions(
                title: "Naozaj si prajete spustiť hromadné vymazanie skladu?",
                description: "Táto operácia je nevratná.",
                stockDeltaContext: stockDeltaContext,
                positiveActionName: "Áno, viem čo robím, pokračovať");

            if (!await dialogService
                .ShowStockDeltaContextConfirmationAsync(dialogOpts)
                .ConfigureAwait(true))
            {
                return;
            }

            // Gives the delete phase a new title but the same cancellation source, so the token
            // passed below is the one this activity can cancel.
            activityOpts = new ActivityOptions("Odstraňujem zvolené údaje.",
                cancellationTokenSource: cts);

            IMultiStageProgressActivityTerminationToken deleteProgressActivityToken = (await interactionService
                .RaiseMultiStageProgressActivityAsync(activityOpts)
                .ConfigureAwait(true))!;

            // Only synchronization is inside this try. As in the import phase, failures are logged
            // and notified, and cancellation just ends the activity.
            try
            {
                await System.Threading.Tasks.Task
                    .Run(() => stockContextSynchronizer
                        .SynchronizeAsync(
                            stockDeltaContext,
                            deleteProgressActivityToken.Progress,
                            cancellationToken))
                    .ConfigureAwait(true);

                deleteProgressActivityToken.TerminateActivity();

                interactionService.RaiseSnackbarAsync("Zvolené údaje boli úspešne vymazané.");
            }
            catch (OperationCanceledException)
            {
                deleteProgressActivityToken?.TerminateActivity();
            }
            catch (Exception e)
            {
                deleteProgressActivityToken.TerminateActivity();

                const string requestTitle = "Nastala chyba pri odstraňovaní zvolených údajov.";

                logger.LogError(e, requestTitle);

                var requestOpts = new NotificationOptions(
                    title: requestTitle,
                    exception: e!,
                    buttonCaption: default);

                interactionService.RaiseNotificationAsync(requestOpts);
            }
        }

        /// <summary>
        /// True only when settings allow delete-all and the chosen mask is not None. For example,
        /// with IsDeleteAllEnabled true but GetModel returning None, the result is false and the
        /// command is disabled.
        /// </summary>
        private bool CanDeleteAllPlus()
        {
            return IsDeleteAllEnabled && DeleteOptions.GetModel() != StockContextMaskOptions.None;
        }

        /// <summary>
        /// Releases only the settings change token, and only when called with disposing true. Once
        /// disposedValue is set, later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    appSettingsChangeToken.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point of the dispose pattern: it runs the managed cleanup and then
        /// suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
