/*
 * Runs the stock export, import and delete screen. Each button is an AsyncDelegateCommand whose
 * can-execute reads a flag copied from the module settings. Exports pick a target (the configured
 * DBF directory or a chosen XLS file), get a repository from the factory and pass it to DoExport.
 * Imports build a repository the same way and pass it to DoImport, which stores the returned
 * warnings in Warnings. Delete-all loads the stock data first so its confirmation can show counts.
 * Each long step runs through Task.Run under an activity overlay whose cancel button shares the
 * step's CancellationTokenSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.ExportModules.Plus.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Services;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;
using CyroRex.Portos.Link.Infrastructure.Events;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using IActivityTerminationToken = CyroRex.Portos.Link.Infrastructure.Services.IActivityTerminationToken;

namespace CyroRex.Portos.Link.ExportModules.Plus.ViewModels
{
    internal partial class PluExportViewModel : ViewModelBase, IPluExportViewModel, INavigationAware
    {
        /// <summary>
        /// These flags are read from settings once in the constructor. Because they are readonly
        /// bools, the can-execute checks keep the values taken at construction.
        /// </summary>
        private readonly bool enableDeleteAll;
        private readonly bool enableExportToDBF;
        private readonly bool enableExportToExcel;
        private readonly bool enableExportToCsv;
        private readonly bool enableImportFromDBF;
        private readonly bool enableImportFromExcel;
        private readonly bool enableImportFromCsv;
        /// <summary>
        /// Kept beyond the constructor, because DataDirectoryPath is read from it on each DBF
        /// command and it is passed to every repository factory call.
        /// </summary>
        private readonly IPluModuleSettings settings;
        private readonly IStockContextRepositoryFactory repositoryFactory;
        private readonly IStockContextService stockContextService;
        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly ICurrencyService currencyService;
        private readonly ICsvImportService csvImportService;
        private readonly IAuthService authService;
        private readonly ILogger logger;
        /// <summary>
        /// Warnings from the last import. Null until an import returns some, and set back to null
        /// when they are dismissed or the view is left.
        /// </summary>
        private IReadOnlyCollection<Warning> warnings;
        /// <summary>
        /// Null when the auth service holds no UserProfileContext or the event payload is null.
        /// </summary>
        private UserInfo userInfo;

        public PluExportViewModel(ILoggerFactory loggerFactory,
            IAuthService authService,
            IPluModuleSettings settings,
            IEventAggregator eventAggregator,
            IStockContextRepositoryFactory repositoryFactory,
            IStockContextService stockContextService,
            IInteractionService interactionService,
            IFileInteractionService fileInteractionService,
            ICurrencyService currencyService,
            ICsvImportService csvImportService)
        {
            this.logger = loggerFactory.CreateLogger<PluExportViewModel>();
            this.authService = authService;
            // The sign-in event is published before this view model is built, so the user signed in
            // by then is read from the auth service; the event brings later changes.
            this.userInfo = authService.User is UserProfileContext userProfile ? new UserInfo(userProfile.Name, userProfile.UserName) : null;
            this.settings = settings;
            this.repositoryFactory = repositoryFactory;
            this.stockContextService = stockContextService;
            this.currencyService = currencyService;
            this.csvImportService = csvImportService;
            this.interactionService = interactionService;
            this.fileInteractionService = fileInteractionService;
            // Starts with article categories, PLUs and stocks selected, so delete-all is usable at
            // once when it is enabled in settings.
            this.DeleteOptions = new StockContextDeleteOptionsViewModel
            {
                ArticleCategories = true,
                Plus = true,
                Stocks = true,
            };
            // Every property change on the options re-evaluates CanDeleteAllPlus, so the delete
            // button follows the checkboxes.
            this.DeleteOptions.PropertyChanged += this.StockContextDeleteOptionsViewModel_PropertyChanged;
            this.enableDeleteAll = settings.EnableDeleteAll;
            this.enableExportToDBF = settings.EnableExportToDBF;
            this.enableExportToExcel = settings.EnableExportToExcel;
            this.enableExportToCsv = settings.EnableExportToCSV;
            this.enableImportFromDBF = settings.EnableImportFromDBF;
            this.enableImportFromExcel = settings.EnableImportFromExcel;
            this.enableImportFromCsv = settings.EnableImportFromCSV;
            // Each command pairs its handler with a can-execute check. The check calls the
            // same-named Can method, which reads the flag copied above.
            this.DeleteAllPlusCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnDeleteAllPlus, this.CanDeleteAllPlus);
            this.ExportToDbfCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToDbf, this.CanExportToDbf);
            this.ExportToXlsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToXls, this.CanExportToXls);
            this.ExportToCsvCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnExportToCsv, this.CanExportToCsv);
            this.ImportFromDbfCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromDbf, this.CanImportFromDbf);
            this.ImportFromXlsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromXls, this.CanImportFromXls);
            this.ImportFromCsvCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnImportFromCsv, this.CanImportFromCsv);
            this.DismissWarningsCommand = new DelegateCommand(this.OnDismissWarnings);

            // Uses Prism's keepSubscriberReferenceAlive overload with true, so the aggregator
            // holds a strong reference to this handler rather than a weak one.
            eventAggregator.GetEvent<AuthenticatedUserChangedEvent>().Subscribe(this.OnAuthenticatedUserChanged, true);
        }

        public AsyncDelegateCommand DeleteAllPlusCommand { get; }

        public AsyncDelegateCommand ExportToXlsCommand { get; }

        public AsyncDelegateCommand ExportToDbfCommand { get; }

        public AsyncDelegateCommand ExportToCsvCommand { get; }

        public AsyncDelegateCommand ImportFromXlsCommand { get; }

        public AsyncDelegateCommand ImportFromDbfCommand { get; }

        public AsyncDelegateCommand ImportFromCsvCommand { get; }

        public DelegateCommand DismissWarningsCommand { get; }

        /// <summary>
        /// The interface exposes the commands as plain ICommand. The public properties keep the
        /// AsyncDelegateCommand type, which this class needs in order to call
        /// RaiseCanExecuteChanged.
        /// </summary>
        ICommand IPluExportViewModel.DeleteAllPlusCommand => this.DeleteAllPlusCommand;

        ICommand IPluExportViewModel.ExportToXlsCommand => this.ExportToXlsCommand;

        ICommand IPluExportViewModel.ExportToDbfCommand => this.ExportToDbfCommand;

        ICommand IPluExportViewModel.ExportToCsvCommand => this.ExportToCsvCommand;

        ICommand IPluExportViewModel.ImportFromXlsCommand => this.ImportFromXlsCommand;

        ICommand IPluExportViewModel.ImportFromDbfCommand => this.ImportFromDbfCommand;

        ICommand IPluExportViewModel.ImportFromCsvCommand => this.ImportFromCsvCommand;

        ICommand IPluExportViewModel.DismissWarningsCommand => this.DismissWarningsCommand;

        public StockContextDeleteOptionsViewModel DeleteOptions { get; }

        /// <summary>
        /// Has no backing field of its own. Its change is announced from OnPropertyChanged whenever
        /// Warnings changes.
        /// </summary>
        public bool HasWarnings
        {
            get
            {
                var warnings = this.Warnings;

                if (warnings is null)
                {
                    return false;
                }

                // Null and empty both give false, so the view shows warnings only when at least
                // one exists.
                return warnings.Count() > 0;
            }
        }

        /// <summary>
        /// Replaced as a whole collection by DoImport and cleared by OnDismissWarnings. It is never
        /// modified in place.
        /// </summary>
        public IReadOnlyCollection<Warning> Warnings
        {
            get => this.warnings;
            set => this.SetValue(ref this.warnings, value);
        }

        /// <summary>
        /// Private. It exists so that a change to it can be routed through OnPropertyChanged to the
        /// CSV import command.
        /// </summary>
        private UserInfo UserInfo
        {
            get => this.userInfo;
            set => this.SetValue(ref this.userInfo, value);
        }

        /// <summary>
        /// Chains dependent notifications off property names. A UserInfo change re-evaluates
        /// ImportFromCsvCommand, and a Warnings change also raises HasWarnings. The base call runs
        /// first, so listeners see the changed property before the one derived from it.
        /// </summary>
        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            if (propertyName == nameof(this.UserInfo))
            {
                this.ImportFromCsvCommand.RaiseCanExecuteChanged();
                return;
            }

            if (propertyName == nameof(this.Warnings))
            {
                this.RaisePropertyChanged(nameof(this.HasWarnings));
                return;
            }
        }

        /// <summary>
        /// Reacts to any property of the options, not only Model. A redundant re-evaluation does no
        /// harm.
        /// </summary>
        private void StockContextDeleteOptionsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.DeleteAllPlusCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null payload clears the current user. Otherwise the name and user name are copied into
        /// a new UserInfo.
        /// </summary>
        private void OnAuthenticatedUserChanged(EventContext<UserProfileContext> e)
        {
            var userProfile = e.Payload;
            // Assigns the backing field directly rather than the UserInfo property.
            this.userInfo = userProfile != null ? new UserInfo(userProfile.Name, userProfile.UserName) : null;
        }

        /// <summary>
        /// The options are read before the first await, so toggling checkboxes while the dialogs
        /// are open does not change what gets deleted. One CancellationTokenSource serves both the
        /// loading overlay and the deleting overlay.
        /// </summary>
        private async Task OnDeleteAllPlus()
        {
            var options = this.DeleteOptions.Model;

            var cts = new CancellationTokenSource();

            var cancellationToken = cts.Token;

            var context = new ActivityContext("Počkajte prosím, získavam údaje zo skladu.", "Zrušiť", cts);
            var activityToken = await this.interactionService.RaiseActivityAsync(context);
            IStockContext stockContext;

            try
            {
                // Loads the full stock context off the UI thread. The same snapshot is counted in
                // the confirmation text and later passed to DeleteData.
                stockContext = await Task.Run(() => this.stockContextService.GetData(cancellationToken));
            }
            catch (OperationCanceledException)
            {
                activityToken?.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                // The overlay is closed before the error notification is shown, so the
                // notification is not hidden behind it.
                activityToken.TerminateActivity();

                var message = "Nastala chyba pri získavaní údajov skladu";
                this.logger.LogError(ex, message);

                var failureNotification = new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);
                return;
            }

            activityToken.TerminateActivity();

            // Only the selected flags add a bullet line with that collection's count. For example,
            // with Stocks and Plus selected, 3 stocks and 120 PLUs give the lines "● Sklady (3)"
            // and "● Tovary (120)", then a blank line and the irreversibility sentence.
            var msg = "Naozaj si prajete vymazať sklad? Vymazané budú tieto údaje: " +
                      (options.HasFlag(StockContextDeleteOptions.Stocks)
                          ? $"{Environment.NewLine} ● Sklady ({stockContext.Stocks.Count()})"
                          : string.Empty) +
                      (options.HasFlag(StockContextDeleteOptions.Plus)
                          ? $"{Environment.NewLine} ● Tovary ({stockContext.Plus.Count()})"
                          : string.Empty) +
                      (options.HasFlag(StockContextDeleteOptions.ArticleCategories)
                          ? $"{Environment.NewLine} ● Tovarové skupiny ({stockContext.ArticleCategories.Count()})"
                          : string.Empty) +
                      (options.HasFlag(StockContextDeleteOptions.OrderEndpoints)
                          ? $"{Environment.NewLine} ● Objednávkové tlačiarne ({stockContext.OrderEndpoints.Count()})"
                          : string.Empty) +
                      (options.HasFlag(StockContextDeleteOptions.Vats)
                          ? $"{Environment.NewLine} ● Triedy DPH ({stockContext.Vats.Count()})"
                          : string.Empty) +
                      (options.HasFlag(StockContextDeleteOptions.Companies)
                          ? $"{Environment.NewLine} ● Obchodní partneri ({stockContext.Companies.Count()})"
                          : string.Empty)
                      + Environment.NewLine + Environment.NewLine
                      + "Táto operácia je nevratná.";

            var confirmationContext = new ConfirmationContext
            {
                Title = "Upozornenie",
                Message = msg,
                PositiveActionName = "Áno, viem čo robím, vymazať",
                CancelActionName = "Zrušiť",
                Buttons = ConfirmationButtons.Yes | ConfirmationButtons.Cancel,
            };

            var res = await this.interactionService.RaiseConfirmationAsync(confirmationContext);
            // Any result other than an explicit true stops before deletion, including a null
            // result from a dialog closed without a choice.
            if (res != true)
            {
                return;
            }

            var activityContext = new ActivityContext("Odstraňujem zvolené údaje.", "Zrušiť", cts);
            // The progress overlay supplies the Progress object that DeleteData reports into while
            // it runs.
            var progressActivityToken = await this.interactionService.RaiseProgressActivityAsync(activityContext);

            try
            {
                // Deletes only the categories in the captured options, working from the snapshot
                // loaded above. Cancelling reuses the same token.
                await Task.Run(() => this.stockContextService.DeleteData(stockContext, options, progressActivityToken.Progress, cancellationToken));

                // The overlay is closed before the success snackbar appears.
                progressActivityToken.TerminateActivity();

                await this.interactionService.RaiseSnackbarAsync("Údaje boli úspešne vymazané.");
            }
            catch (OperationCanceledException)
            {
                progressActivityToken?.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                var message = "Nastala chyba pri odstraňovaní zvolených údajov.";
                this.logger.LogError(ex, message);

                progressActivityToken.TerminateActivity();

                var failureNotification = new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);
            }
        }

        /// <summary>
        /// Requires delete-all to be enabled in settings and at least one category to be selected,
        /// meaning Model is not None.
        /// </summary>
        private bool CanDeleteAllPlus()
        {
            return this.enableDeleteAll && this.DeleteOptions.Model != StockContextDeleteOptions.None;
        }

        /// <summary>
        /// Exports into the configured data directory after the user confirms the path.
        /// </summary>
        private async Task OnExportToDbf()
        {
            string exportDir;

            try
            {
                // A failure in reading the path ends up here.
                // The user sees a missing-configuration notification instead of a crash.
                exportDir = this.settings.DataDirectoryPath;
            }
            catch (Exception ex)
            {
                var failureNotification = new NotificationContext
                {
                    Title = "Chýbajúce konfiguračné nastavenie",
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);

                return;
            }

            // Shows the resolved directory so the user can see where files will be written before
            // agreeing.
            var confirmationContext = new ConfirmationContext
            {
                Title = "Export skladu do SM SHOP",
                Message = $"Sklad bude exportovaný do adresáru '{exportDir}'.",
                PositiveActionName = "Exportovať",
                CancelActionName = "Zrušiť",
                Buttons = ConfirmationButtons.Yes | ConfirmationButtons.Cancel,
            };

            var res = await this.interactionService.RaiseConfirmationAsync(confirmationContext);
            if (res == true)
            {
                // Unlike the DBF import, the repository is created here on the calling thread and
                // not through Task.Run.
                var repo = this.repositoryFactory.GetFromDbfDirectory(exportDir, settings);

                // The success snackbar offers an action that opens the export directory.
                var snackbarContext = SnackbarContext.WithFileOpenAction("Sklad bol úspešne exportovaný.", exportDir, "OTVORIŤ ADRESÁR");

                await this.DoExport(repo, snackbarContext);
            }
        }

        private bool CanExportToDbf()
        {
            return this.enableExportToDBF;
        }

        /// <summary>
        /// Exports to an XLS file that the user picks in a save dialog. The dialog suggests
        /// "tovary.xls" and filters on the XLS extension.
        /// </summary>
        private async Task OnExportToXls()
        {
            const string FilterTitle = "Súbory Microsoft Excel (.xls)";
            const string FilterEx = "XLS";

            string filePath = null;
            var title = "Zvoľte Excel súbor pre export skladu";

            var positive = new FileExtensionFilter(FilterTitle, FilterEx);
            // A cancelled dialog returns false, and then nothing is exported.
            if (!this.fileInteractionService.RaiseSaveFileDialog(out filePath, title, "tovary.xls", positive))
            {
                return;
            }

            var repo = this.repositoryFactory.GetFromXlsFile(filePath, settings);

            // The snackbar action opens the written file itself, unlike the DBF export, which
            // opens the directory.
            var snackbarContext = SnackbarContext.WithFileOpenAction("Sklad bol úspešne exportovaný.", filePath, "OTVORIŤ");

            await this.DoExport(repo, snackbarContext);
        }

        private bool CanExportToXls()
        {
            return this.enableExportToExcel;
        }

        private bool CanExportToCsv()
        {
            return this.enableExportToCsv;
        }

        /// <summary>
        /// Shared by both export targets. It reads the current stock from the service, then writes
        /// it into the repository with ReplaceAll. Both steps run on worker threads with the same
        /// token, in that order, because ReplaceAll needs the loaded context.
        /// </summary>
        private async Task DoExport(IStockContextRepository repository, SnackbarContext successSnackbar)
        {
            var cts = new CancellationTokenSource();

            var cancellationToken = cts.Token;

            var context = new ActivityContext("Exportujem sklad..", "Zrušiť", cts);
            var activityToken = await this.interactionService.RaiseActivityAsync(context);

            try
            {
                // A cancel pressed while the overlay was being raised is caught here, before any
                // data is loaded.
                cancellationToken.ThrowIfCancellationRequested();

                var stockContext = await Task.Run(() => this.stockContextService.GetData(cancellationToken));

                await Task.Run(() => repository.ReplaceAll(stockContext, cancellationToken));

                activityToken.TerminateActivity();

                await this.interactionService.RaiseSnackbarAsync(successSnackbar);
            }
            catch (OperationCanceledException)
            {
                // Cancellation only closes the overlay; no message is shown.
                activityToken.TerminateActivity();
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                var message = "Nastala chyba pri exportovaní skladu.";
                this.logger.LogError(ex, message);

                var failureNotification = new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);
            }
        }

        /// <summary>
        /// Imports from the same configured data directory that the DBF export writes to. A
        /// settings read failure is handled as in the export.
        /// </summary>
        private async Task OnImportFromDbf()
        {
            string exportDir;

            try
            {
                exportDir = this.settings.DataDirectoryPath;
            }
            catch (Exception ex)
            {
                var message = ex.FlattenErrorMessageFromInnerExceptions();

                var failureNotification = new NotificationContext
                {
                    Title = "Chýbajúce konfiguračné nastavenie",
                    Message = message,
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);

                return;
            }

            var confirmationContext = new ConfirmationContext
            {
                Title = "Import skladu z SM SHOP",
                Message = $"Sklad bude importovaný z adresáru '{exportDir}'.",
                PositiveActionName = "Importovať",
                CancelActionName = "Zrušiť",
                Buttons = ConfirmationButtons.Yes | ConfirmationButtons.Cancel,
            };

            var res = await this.interactionService.RaiseConfirmationAsync(confirmationContext);
            if (res == true)
            {
                // The factory call runs on a worker thread. ConfigureAwait(true) resumes on the
                // captured context, so DoImport raises its overlays and dialogs from there.
                var repository =
                    await Task.Run(() => this.repositoryFactory.GetFromDbfDirectory(exportDir, settings)).ConfigureAwait(true);

                await this.DoImport(repository);
            }
        }

        private bool CanImportFromDbf()
        {
            return this.enableImportFromDBF;
        }

        private async Task OnImportFromXls()
        {
            const string FilterTitle = "Súbory Microsoft Excel (.xls)";
            const string FilterEx = "XLS";

            string filePath = null;
            var title = "Zvoľte Excel súbor pre import skladu";

            var positive = new FileExtensionFilter(FilterTitle, FilterEx);
            // Uses an open dialog rather than a save dialog, so an existing file must be chosen.
            // Cancelling it returns without importing.
            if (!this.fileInteractionService.RaiseOpenFileDialog(out filePath, title, positive))
            {
                return;
            }

            // Built off the calling thread as in the DBF import, then resumed on the captured
            // context.
            var repository = await Task.Run(() => this.repositoryFactory.GetFromXlsFile(filePath, settings))
                .ConfigureAwait(true);

            await this.DoImport(repository);
        }

        private bool CanImportFromXls()
        {
            return this.enableImportFromExcel;
        }

        /// <summary>
        /// Builds a summary of an import result. If GetTotalCount equals its type's default, zero
        /// for a count, it returns the single no-update sentence. Otherwise it writes one line per
        /// positive counter, in a fixed order. For example, 5 created and 2 updated PLUs with every
        /// other counter at 0 give exactly two lines.
        /// </summary>
        private string ComposeSummaryMessage(ICsvImportResult result)
        {
            var count = result.GetTotalCount();
            if (count == default)
            {
                return "Žiadne údaje neboli aktualizované.";
            }

            // AppendLine ends every line, including the last, with a newline.
            var sb = new StringBuilder();

            if (result.CreatedPlusCount > 0)
            {
                sb.AppendLine($"Počet vytvorených tovarov: {result.CreatedPlusCount}");
            }

            if (result.UpdatedPlusCount > 0)
            {
                sb.AppendLine($"Počet aktualizovaných tovarov: {result.UpdatedPlusCount}");
            }

            if (result.CreatedArticleCategoriesCount > 0)
            {
                sb.AppendLine($"Počet vytvorených tovarových skupín: {result.CreatedArticleCategoriesCount}");
            }

            if (result.UpdatedArticleCategoriesCount > 0)
            {
                sb.AppendLine($"Počet aktualizovaných tovarových skupín: {result.UpdatedArticleCategoriesCount}");
            }

            if (result.CreatedOrderEndpointsCount > 0)
            {
                sb.AppendLine($"Počet vytvorených objednávkových zariadení: {result.CreatedOrderEndpointsCount}");
            }

            if (result.UpdatedOrderEndpointsCount > 0)
            {
                sb.AppendLine($"Počet aktualizovaných objednávkových zariadení: {result.UpdatedOrderEndpointsCount}");
            }

            if (result.CreatedStocksCount > 0)
            {
                sb.AppendLine($"Počet vytvorených skladov: {result.CreatedStocksCount}");
            }

            if (result.UpdatedStocksCount > 0)
            {
                sb.AppendLine($"Počet aktualizovaných skladov: {result.UpdatedStocksCount}");
            }

            if (result.IncomePlusCount > 0)
            {
                sb.AppendLine($"Počet tovarov v príjemke: {result.IncomePlusCount}");
            }

            if (result.OutcomePlusCount > 0)
            {
                sb.AppendLine($"Počet tovarov vo výdaje: {result.OutcomePlusCount}");
            }

            return sb.ToString();
        }

        private bool CanImportFromCsv()
        {
            return this.enableImportFromCsv;
        }

        /// <summary>
        /// Runs two phases under one progress overlay and one token. It first fetches the domestic
        /// currency label, which GetAll needs in order to read the source. It then reads the data
        /// and passes it to UpdateData. A failure in the first phase gets its own title and stops
        /// before anything is read.
        /// </summary>
        private async Task DoImport(IStockContextRepository repository)
        {
            var cts = new CancellationTokenSource();

            var cancellationToken = cts.Token;

            var context = new ActivityContext("Importujem sklad..", "Zrušiť", cts);
            var progressActivityToken = await this.interactionService.RaiseProgressActivityAsync(context);

            string domesticCurrencyLabel;

            try
            {
                // Fetched with the import's token, so the overlay's cancel button also stops this
                // lookup.
                domesticCurrencyLabel = await Task.Run(() => this.currencyService.GetDomesticCurrencyLabel(cancellationToken)).ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                progressActivityToken.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                progressActivityToken.TerminateActivity();

                var title = "Nastala chyba pri získavaní domácej meny";
                this.logger.LogError(ex, title);

                var failureNotification = new NotificationContext
                {
                    Title = title,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);
                return;
            }

            try
            {
                // Reads the whole source with the currency label fetched above.
                var stockContext = await Task.Run(() => repository.GetAll(domesticCurrencyLabel, cancellationToken));

                // UpdateData's warnings replace Warnings only when it succeeds. On cancel or
                // error, Warnings keeps its earlier value.
                this.Warnings = await Task.Run(() => this.stockContextService.UpdateData(stockContext, progressActivityToken.Progress, cancellationToken));

                // The overlay closes before the result notification or snackbar is raised below.
                progressActivityToken.TerminateActivity();
            }
            catch (OperationCanceledException)
            {
                progressActivityToken.TerminateActivity();
                return;
            }
            catch (Exception ex)
            {
                progressActivityToken.TerminateActivity();

                var message = "Nastala chyba pri importovaní skladu.";
                this.logger.LogError(ex, message);

                var failureNotification = new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await this.interactionService.RaiseNotificationAsync(failureNotification);
                return;
            }

            // A non-empty warnings collection gives a notification instead of the snackbar. The
            // warnings stay in Warnings, through HasWarnings, until they are dismissed or the view
            // is left.
            if (this.Warnings?.Count() > 0)
            {
                var successNotification = new NotificationContext
                {
                    Title = "Hotovo",
                    Message = "Sklad bol importovaný s upozorneniami.",
                    ConfirmationActionName = "Zobraziť upozornenia"
                };

                await this.interactionService.RaiseNotificationAsync(successNotification);
            }
            else
            {
                await this.interactionService.RaiseSnackbarAsync("Sklad bol úspešne importovaný.");
            }
        }

        /// <summary>
        /// Setting null makes HasWarnings false through the Warnings change notification.
        /// </summary>
        private void OnDismissWarnings()
        {
            this.Warnings = null;
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance whenever this view is navigated to.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Clears the warnings on leaving, so returning to the view does not show warnings from an
        /// earlier import.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.OnDismissWarnings();
        }
    }
}
