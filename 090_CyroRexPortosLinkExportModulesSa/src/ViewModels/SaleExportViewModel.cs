/*
 * Drives the sale export screen. On first navigation it loads the active fiscal printers and their
 * daily sales reports into the selector. Each of the three export commands gets a target file,
 * turns the selected report ranges into a filter and runs a DBF or CSV export on a worker thread
 * through one shared routine. That routine shows a cancellable activity, then logs the ranges,
 * appends them to the persisted history and reloads the shown copy, or it reports cancellation or
 * failure.
 */
using CyroRex.Portos.Link.ExportModules.Sale.Configuration;
using CyroRex.Portos.Link.ExportModules.Sale.Models;
using CyroRex.Portos.Link.ExportModules.Sale.Services;
using CyroRex.Portos.Link.ExportModules.Sale.Services.CSV;
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System;
using CyroRex.Collections.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Models;
using Prism.Commands;
using Prism.Regions;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public class SaleExportViewModel : ViewModelBase, ISaleExportViewModel, INavigationAware
    {
        /// <summary>
        /// The flag is set only after the selector is filled, so later navigations skip the reload.
        /// If loading throws, the flag stays false and the next navigation tries again.
        /// </summary>
        private bool isDataLoaded;
        private IReadOnlyCollection<ExportHistoryItem> exportHistory;
        private readonly ISaleExportModuleSettings settings;
        private readonly IDailySalesReportService dsrsService;
        private readonly IFiscalService fiscalService;
        private readonly DbfExportService dbfExportService;
        private readonly CsvExportService csvExportService;
        private readonly IInteractionService interactionService;
        private readonly IFileInteractionService fileInteractionService;
        private readonly ILogger logger;


        public SaleExportViewModel(ILoggerFactory loggerFactory, ISaleExportModuleSettings settings,
            IInteractionService interactionService, IFileInteractionService fileInteractionService,
            DbfExportService dbfExportService, CsvExportService csvExportService,
            IDailySalesReportService dsrsService, IFiscalService fiscalService)
        {
            logger = loggerFactory.CreateLogger<SaleExportViewModel>();
            this.settings = settings;
            this.interactionService = interactionService;
            this.fileInteractionService = fileInteractionService;
            this.dbfExportService = dbfExportService;
            this.csvExportService = csvExportService;
            this.dsrsService = dsrsService;
            this.fiscalService = fiscalService;

            // The selector starts empty, and EnsureSelectionData adds its items on navigation.
            DsrSelector = new DailySalesReportsSelectionViewModel();

            ExportTicketsToDbfCommand = AsyncDelegateCommand.FromAsyncHandler(OnExportTicketsToDbf);
            ExportTicketsToCsvCommand = AsyncDelegateCommand.FromAsyncHandler(OnExportTicketsToCsv);
            ExportPlusToCsvCommand = AsyncDelegateCommand.FromAsyncHandler(OnExportPlusToCsv);

            // ToList takes a copy, and that snapshot is replaced only after a successful export.
            ExportHistory = this.settings.ExportHistory.ToList();
        }

        public AsyncDelegateCommand ExportTicketsToDbfCommand { get; }
        ICommand ISaleExportViewModel.ExportTicketsToDbfCommand => ExportTicketsToDbfCommand;

        public AsyncDelegateCommand ExportTicketsToCsvCommand { get; }
        ICommand ISaleExportViewModel.ExportTicketsToCsvCommand => ExportTicketsToCsvCommand;

        public AsyncDelegateCommand ExportPlusToCsvCommand { get; }
        ICommand ISaleExportViewModel.ExportPlusToCsvCommand => ExportPlusToCsvCommand;

        public IDailySalesReportsSelectionViewModel DsrSelector { get; }

        public IReadOnlyCollection<ExportHistoryItem> ExportHistory
        {
            get { return exportHistory; }
            // Both assignments pass a new list, so the history is replaced as a whole and never
            // changed in place.
            private set { SetValue(ref exportHistory, value); }
        }

        private Task OnExportTicketsToDbf()
        {
            // A configured path is used as it is, and the dialog opens only when the path is null
            // or empty. Closing the dialog without a choice returns a completed task and exports
            // nothing.
            string filePath = settings.SaleExportFilePath;
            if (string.IsNullOrEmpty(filePath) && !fileInteractionService.RaiseSaveFileDialog(
                    out filePath,
                    "Zvoľte súbor pre export údajov",
                    "PREDAJ.DBF",
                    new FileExtensionFilter("DBF File", "DBF")))
            {
                return Task.CompletedTask;
            }

            return OnExportAsync(
                (f, ct) => dbfExportService.ExportTicketsAsync(filePath, f, ct),
                filePath);
        }

        private Task OnExportTicketsToCsv()
        {
            // Unlike the DBF export, this command always asks for a file, whatever the settings
            // hold.
            if (!fileInteractionService.RaiseSaveFileDialog(
                    out string filePath,
                    "Zvoľte súbor pre export dokladov",
                    "predaj-doklady.csv",
                    new FileExtensionFilter("CSV súbor", "CSV")))
            {
                return Task.CompletedTask;
            }

            return OnExportAsync(
                (f, ct) => csvExportService.ExportTicketsAsync(filePath, f, ct),
                filePath);
        }

        private Task OnExportPlusToCsv()
        {
            // The flow matches the document export, but it calls ExportPlusAsync.
            if (!fileInteractionService.RaiseSaveFileDialog(
                    out string filePath,
                    "Zvoľte súbor pre export tovarov",
                    "predaj-tovary.csv",
                    new FileExtensionFilter("CSV súbor", "CSV")))
            {
                return Task.CompletedTask;
            }

            return OnExportAsync(
                (f, ct) => csvExportService.ExportPlusAsync(filePath, f, ct),
                filePath);
        }

        private async Task OnExportAsync(Func<SaleExportFilter, CancellationToken, Task> asyncExportFunc, string filePath)
        {
            // The token source goes to the activity context with the cancel label, and its token
            // reaches both Task.Run and the export function.
            var cts = new CancellationTokenSource();
            CancellationToken cancellationToken = cts.Token;
            var activityRequestContext = new ActivityContext("Dáta predaja sa exportujú", "Zrušiť export", cts);
            IActivityTerminationToken activityToken = await interactionService.RaiseActivityAsync(activityRequestContext);
            try
            {
                // Only selected items with both a From and a To become filter items. For example,
                // From number 2, To number 4 and fiscal A yield the range 2 to 4 for A. A blank
                // fiscal name throws inside this query, and the general catch handles it.
                IReadOnlyCollection<SaleExportFilterItem> filterItems = DsrSelector.Items
                    .Where(i => i.IsSelected && i.From != null && i.To != null)
                    .Select(i => new SaleExportFilterItem(i.From.Number, i.To.Number, i.Fiscal.Name))
                    .ToReadOnlyCollection();

                var filter = new SaleExportFilter(filterItems);

                // If the token is cancelled before the work starts, the await raises
                // OperationCanceledException.
                await Task.Run(() => asyncExportFunc(filter, cancellationToken), cancellationToken);

                string msg = string.Join(Environment.NewLine, filterItems.Select(i => $"Export predaja z fiskálnej tlačiarne '{i.FiscalName}' uzávierok '{i.DsrNoFrom}' až '{i.DsrNoTo}'."));
                logger.LogInformation(msg);

                // All entries from one export share a single timestamp, and the sequence is
                // deferred until the settings enumerate it.
                DateTime now = DateTime.Now;
                IEnumerable<ExportHistoryItem> exportHistoryItems = filterItems.Select(i => new ExportHistoryItem
                {
                    DsrNoFrom = i.DsrNoFrom,
                    DsrNoTo = i.DsrNoTo,
                    FiscalName = i.FiscalName,
                    ExportedAt = now
                });
                settings.AddExportHistoryItems(exportHistoryItems);
                settings.Save();

                // The list is reloaded from the settings rather than built locally, so it shows
                // what the settings keep after the append.
                ExportHistory = settings.ExportHistory.ToList();

                // Every branch ends the activity before it shows its message.
                activityToken.TerminateActivity();
                var snackbarRequestContext = SnackbarContext.WithFileOpenAction("Export údajov bol úspešne dokončený.", filePath, "OTVORIŤ");
                await interactionService.RaiseSnackbarAsync(snackbarRequestContext);
            }
            catch (OperationCanceledException)
            {
                // This catch must precede the general one, which would otherwise also take
                // cancellations. Nothing is added to the history here.
                activityToken.TerminateActivity();
                await interactionService.RaiseSnackbarAsync("Export údajov bol preušený.");
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();
                const string ERROR_MESSAGE = "Pri exporte údajov o predaji nastala chyba";
                // A failure from the export, the filter or the history save ends here. The error
                // is logged, a notification is raised, and the shown history is left unchanged.
                logger.LogError(ex, ERROR_MESSAGE);
                var notificationContext = new NotificationContext
                {
                    Title = ERROR_MESSAGE,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                };
                await interactionService.RaiseNotificationAsync(notificationContext);
            }
        }

        #region INavigationAware implementation

        /// <summary>
        /// Returning true makes Prism reuse this instance, which is what lets isDataLoaded stop a
        /// second fill.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        public void OnNavigatedTo(NavigationContext navigationContext) => EnsureSelectionData();

        #endregion

        private async Task EnsureSelectionData()
        {
            if (isDataLoaded)
            {
                return;
            }

            DateTime now = DateTime.Now;
            CancellationToken cancellationToken = CancellationToken.None;

            // Both queries run on worker threads one after the other, with no cancellation. All
            // reports are fetched once and then split per fiscal.
            Fiscal[] fiscals = await Task.Run(() => fiscalService.GetAllActive(cancellationToken));

            DailySalesReport[] allSalesReports = await Task.Run(() => dsrsService.GetAll(cancellationToken));

            foreach (Fiscal fiscal in fiscals)
            {
                // A report is matched to a fiscal by equal names, so a report whose name matches
                // no active fiscal is not shown. Every collection gets the same captured time.
                var dsrCollection = new DailySalesReportsCollection(allSalesReports.Where(i => i.FiscalName == fiscal.Name), now);
                // An item starts selected exactly when its fiscal's IsActive flag is true.
                DailySalesReportsSelectionItemViewModel dsrSelectionItemViewModel = new DailySalesReportsSelectionItemViewModel(fiscal, dsrCollection)
                {
                    IsSelected = fiscal.IsActive
                };
                DsrSelector.AddItem(dsrSelectionItemViewModel);
            }

            isDataLoaded = true;
        }
    }
}
