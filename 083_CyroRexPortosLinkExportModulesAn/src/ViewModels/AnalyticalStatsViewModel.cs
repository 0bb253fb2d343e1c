/*
 * Drives the analytical stats screen. It computes stats through the provider, lets the user copy
 * them as text to the clipboard or print them on a chosen fiscal printer, and loads the active
 * fiscals for that choice. Navigating to the view recalculates stats each time but loads fiscals
 * only once. Command availability follows property changes: setting Stats updates AreStatsLoaded
 * and the copy command, and changes to AreStatsLoaded, AreStatsLoading or Fiscals update the print
 * command. Failures are logged and shown as notifications rather than thrown.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Microsoft.Extensions.Logging;
    using Prism.Commands;
    using Prism.Regions;

    using CyroRex.mPOS.Core.Models;
    using CyroRex.Portos.Link.Common;
    using CyroRex.Portos.Link.Common.ViewModels;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Resources;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Services;
    using CyroRex.Portos.Link.Infrastructure;
    using CyroRex.Portos.Link.Infrastructure.Services;
    using CyroRex.Portos.Link.Infrastructure.Services.API;

    internal class AnalyticalStatsViewModel : ViewModelBase, IAnalyticalStatsViewModel, INavigationAware
    {
        /// <summary>
        /// True from the start to the end of OnCalculateStats, including runs that fail.
        /// </summary>
        private bool areStatsLoading;
        /// <summary>
        /// Null until a calculation succeeds, and null again while a new one runs; copy and print
        /// both depend on it.
        /// </summary>
        private AnalyticalGroupStats stats;
        /// <summary>
        /// Null until EnsureFiscals loads successfully; while it stays null, the next navigation
        /// tries again.
        /// </summary>
        private List<Fiscal> fiscals;

        private readonly IInteractionService interactionService;
        private readonly IAnalyticalStatsProvider analyticalStatsProvider;
        private readonly IFiscalService fiscalService;

        private readonly ILogger logger;

        public AnalyticalStatsViewModel(
            ILoggerFactory loggerFactory,
            IInteractionService interactionService,
            IAnalyticalStatsProvider analyticalStatsProvider,
            IFiscalService fiscalService)
        {
            this.logger = loggerFactory.CreateLogger<AnalyticalStatsViewModel>();
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));
            this.analyticalStatsProvider = analyticalStatsProvider ?? throw new ArgumentNullException(nameof(analyticalStatsProvider));
            this.fiscalService = fiscalService ?? throw new ArgumentNullException(nameof(fiscalService));

            // The handler subscribed below re-raises CanExecuteChanged for these commands when the
            // state they check changes.
            this.CalculateStatsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnCalculateStats, this.CanCalculateStats);
            this.CopyStatsCommand = AsyncDelegateCommand.FromAsyncHandler(this.OnCopyStats, this.CanCopyStats);
            this.PrintStatsCommand = AsyncDelegateCommand<Fiscal>.FromAsyncHandler(this.OnPrintStats, this.CanPrintStats);

            this.PropertyChanged += this.AnalyticalStatsViewModel_PropertyChanged;
        }

        public AsyncDelegateCommand CalculateStatsCommand { get; }

        public AsyncDelegateCommand CopyStatsCommand { get; }

        public AsyncDelegateCommand<Fiscal> PrintStatsCommand { get; }

        public AnalyticalGroupStats Stats
        {
            get
            {
                return this.stats;
            }
            private set
            {
                this.SetValue(ref this.stats, value);
            }
        }

        /// <summary>
        /// Derived from Stats and has no setter, so its change notification is raised from the
        /// PropertyChanged handler.
        /// </summary>
        public bool AreStatsLoaded => this.Stats != null;

        public bool AreStatsLoading
        {
            get
            {
                return this.areStatsLoading;
            }
            private set
            {
                this.SetValue(ref this.areStatsLoading, value);
            }
        }

        public List<Fiscal> Fiscals
        {
            get
            {
                return this.fiscals;
            }
            private set
            {
                this.SetValue(ref this.fiscals, value);
            }
        }

        /// <summary>
        /// Setting Stats raises AreStatsLoaded here, which re-enters this handler and refreshes the
        /// print command. One Stats change therefore refreshes both copy and print.
        /// </summary>
        private void AnalyticalStatsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Stats):
                    this.RaisePropertyChanged(nameof(this.AreStatsLoaded));
                    this.CopyStatsCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(this.AreStatsLoading):
                case nameof(this.AreStatsLoaded):
                    this.PrintStatsCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(Fiscals):
                    this.PrintStatsCommand.RaiseCanExecuteChanged();
                    break;
            }
        }


        /// <summary>
        /// Clears Stats first so copy and print are disabled while loading, then runs the provider
        /// on a thread pool thread under a busy indicator. On success, the new stats are stored
        /// after a one-second pause. On any failure, the error is logged, the indicator is closed,
        /// a notification is shown, and Stats stays null. AreStatsLoading is reset in every case.
        /// </summary>
        private async Task OnCalculateStats()
        {
            this.Stats = null;
            this.AreStatsLoading = true;

            IActivityTerminationToken activityToken = null;
            try
            {
                activityToken = await this.interactionService.RaiseActivityAsync("Načítavam štatistiku ...");

                var cancellationToken = System.Threading.CancellationToken.None;
                // Task.Run moves the provider's work off the calling thread; awaiting it yields
                // the inner task's result or rethrows its exception.
                var stats = await Task.Run(() => this.analyticalStatsProvider.GetAnalyticalStats(cancellationToken));

                // The one-second wait comes before the indicator is closed, so the indicator stays
                // shown at least that long after loading ends.
                await Task.Delay(1000);

                activityToken.TerminateActivity();

                this.Stats = stats;
            }
            catch (Exception ex)
            {
                // The token is null when RaiseActivityAsync itself failed, which is why the call
                // is null-conditional.
                activityToken?.TerminateActivity();

                var analyticalStatsExportFailedMessage = "Chyba pri načítavaní štatistík";
                this.logger.LogError(ex, analyticalStatsExportFailedMessage);

                var notificationContext = new NotificationContext
                {
                    Title = analyticalStatsExportFailedMessage,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Ok"
                };

                await this.interactionService.RaiseNotificationAsync(notificationContext);
            }
            finally
            {
                this.AreStatsLoading = false;
            }
        }

        private bool CanCalculateStats()
        {
            return true;
        }


        /// <summary>
        /// Builds the text report from the current stats, puts it on the clipboard and shows a
        /// short confirmation. Any failure, including a null Stats, is logged and reported as a
        /// notification.
        /// </summary>
        private async Task OnCopyStats()
        {
            try
            {
                var text = this.Stats.GetTextOutput();
                Clipboard.SetText(text);
                await this.interactionService.RaiseSnackbarAsync("Štatistika bola skopírovaná do schránky.");
            }
            catch (Exception ex)
            {
                var titleMessage = "Nastala chyba pri získavaní textového výstupu štatistiky";
                this.logger.LogError(ex, titleMessage);

                var notificationContext = new NotificationContext
                {
                    Title = titleMessage,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Ok"
                };

                await this.interactionService.RaiseNotificationAsync(notificationContext);
            }
        }

        private bool CanCopyStats()
        {
            return this.AreStatsLoaded;
        }

        /// <summary>
        /// Prints the same text as the copy command as a nonfiscal record on the printer named by
        /// the chosen fiscal. It shows a busy indicator, then either a confirmation or an error
        /// notification.
        /// </summary>
        private async Task OnPrintStats(Fiscal fiscal)
        {
            IActivityTerminationToken activityToken = null;

            // The name is read before the try block, so fiscal must be non-null here;
            // CanPrintStats requires that.
            var fiscalName = fiscal.Name;

            try
            {
                activityToken = await this.interactionService.RaiseActivityAsync($"Tlačím štatistiku na fiskálnej tlačiarni {fiscalName}");

                var cancellationToken = System.Threading.CancellationToken.None;

                var text = this.Stats.GetTextOutput();

                await this.fiscalService.PrintNonfiscalRecord(
                    fiscalName,
                    new NonfiscalRecordContext
                    {
                        RecordBody = text
                    },
                    cancellationToken);

                activityToken.TerminateActivity();

                await this.interactionService.RaiseSnackbarAsync($"Štatistika bola vytlačená na fiskálnej tlačiarni {fiscalName}");
            }
            catch (Exception ex)
            {
                activityToken?.TerminateActivity();

                var fatalErrorMessage = $"Nastala chyba pri tlačení štatistiky na fisálnej tlačiarni {fiscalName}";
                this.logger.LogError(ex, fatalErrorMessage);

                var notificationContext = new NotificationContext
                {
                    Title = fatalErrorMessage,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Ok"
                };

                await this.interactionService.RaiseNotificationAsync(notificationContext);
            }
        }

        /// <summary>
        /// Printing needs both a selected fiscal and loaded stats.
        /// </summary>
        private bool CanPrintStats(Fiscal fiscal)
        {
            return (fiscal != null) && this.AreStatsLoaded;
        }

        /// <summary>
        /// Loads active fiscals only while Fiscals is null. Errors are only logged, which leaves
        /// Fiscals null so a later navigation retries.
        /// </summary>
        private async Task EnsureFiscals()
        {
            if (this.Fiscals == null)
            {
                try
                {
                    var cancellationToken = System.Threading.CancellationToken.None;
                    var fiscals = await this.fiscalService.GetAllActive(cancellationToken);
                    this.Fiscals = fiscals.ToList();
                }
                catch (Exception ex)
                {
                    this.logger.LogError(ex, "Nastala chyba pri získavaní zoznamu fiskálnych tlačiarní.");
                }
            }
        }

        /// <summary>
        /// Returning true lets navigation reuse this instance instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// Neither task is awaited. Stats calculation and fiscal loading start together and finish
        /// on their own after this method returns, and each method handles its own errors.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.OnCalculateStats();
            this.EnsureFiscals();
        }
    }
}
