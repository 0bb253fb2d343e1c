using Microsoft.Extensions.Logging;
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Plus.ViewModels
{
    internal partial class PluExportViewModel
    {
        private const string CsvFilterTitle = "Súbory znakmi oddelené hodnoty (.csv)";
        private const string CsvFilterExtension = "CSV";

        /// <summary>
        /// Semicolon is the separator for both CSV import and export, so an exported file can be
        /// read back.
        /// </summary>
        private const char CsvSeparatorChar = ';';

        private async Task OnExportToCsv()
        {
            var filter = new FileExtensionFilter(CsvFilterTitle, CsvFilterExtension);
            // Cancelling the dialog returns before any progress activity starts.
            if (!this.fileInteractionService.RaiseSaveFileDialog(out string filePath, "Zvoľte CSV súbor pre export tovarov", "tovary.csv", filter))
            {
                return;
            }

            // The source is handed to the activity so its "Zrušiť" button can cancel the export.
            var cts = new CancellationTokenSource();
            var activityToken = await this.interactionService.RaiseProgressActivityAsync(new ActivityContext("Prebieha export tovarov.", "Zrušiť", cts));

            try
            {
                // Task.Run unwraps the returned task, so this await completes only when the export
                // itself has finished.
                await Task.Run(() => this.csvImportService.ExportToCsvAsync(filePath, CsvSeparatorChar, activityToken.Progress, cts.Token));
                // The progress activity is closed before the success snackbar appears.
                activityToken.TerminateActivity();

                await this.interactionService.RaiseSnackbarAsync(SnackbarContext.WithFileOpenAction("Tovary boli úspešne exportované.", filePath));
            }
            catch (Exception ex)
            {
                // The activity is closed on every failure, cancellation included. A cancelled run
                // is logged and shown as an error too.
                activityToken.TerminateActivity();

                const string message = "Nastala chyba pri exportovaní tovarov.";
                this.logger.LogError(ex, message);

                await this.interactionService.RaiseNotificationAsync(new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                });
            }
        }

        private async Task OnImportFromCsv()
        {
            var filter = new FileExtensionFilter(CsvFilterTitle, CsvFilterExtension);
            if (!this.fileInteractionService.RaiseOpenFileDialog(out string filePath, "Zvoľte CSV súbor pre import tovarov", filter))
            {
                return;
            }

            // The source is handed to the activity so its "Zrušiť" button can cancel the import.
            var cts = new CancellationTokenSource();
            var activityToken = await this.interactionService.RaiseProgressActivityAsync(new ActivityContext("Prebieha import tovarov.", "Zrušiť", cts));

            try
            {
                // Runs the import with the current user's info. Errors, including a duplicate card
                // number or an unreadable file, land in the catch below.
                var result = await Task.Run(() => this.csvImportService.ImportFromCsvAsync(filePath, CsvSeparatorChar, this.UserInfo, activityToken.Progress, cts.Token));
                var message = this.ComposeSummaryMessage(result);
                // Warnings from the result are kept on the view model before the progress activity
                // closes.
                this.Warnings = result.Warnings;

                activityToken.TerminateActivity();

                await this.interactionService.RaiseSnackbarAsync(message);
            }
            catch (Exception ex)
            {
                activityToken.TerminateActivity();

                const string message = "Nastala chyba pri importovaní tovarov.";
                this.logger.LogError(ex, message);

                await this.interactionService.RaiseNotificationAsync(new NotificationContext
                {
                    Title = message,
                    Message = ex.FlattenErrorMessageFromInnerExceptions(),
                    ConfirmationActionName = "Potvrdiť"
                });
            }
        }
    }
}
