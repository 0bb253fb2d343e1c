/*
 * Adds a help entry to the application menu that opens a configured address with the system's
 * default handler. Invoking the command first shows a snackbar, then launches the address through
 * the shell on a thread-pool thread. A failure in either step is reported as a notification
 * carrying the exception.
 */
using MaterialDesignThemes.Wpf;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Shared.AppMenuItems;
using Prism.Commands;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyroRex.Portos.POS.Modules.Help.AppMenuItems
{
    internal sealed class HelpAppMenuItem : AppMenuItem
    {
        private readonly string helpUrl;
        private readonly IInteractionService interactionService;

        public HelpAppMenuItem(string helpUrl, IInteractionService interactionService)
        {
            // Rejects a null, empty or whitespace address up front, so the launch step never
            // receives one.
            if (string.IsNullOrWhiteSpace(helpUrl))
            {
                throw new ArgumentException($"'{nameof(helpUrl)}' cannot be null or whitespace.", nameof(helpUrl));
            }

            this.helpUrl = helpUrl;
            this.interactionService = interactionService ?? throw new ArgumentNullException(nameof(interactionService));

            Title = "Pomoc";
            PackIconKind = MaterialDesignThemes.Wpf.PackIconKind.HelpNetworkOutline.ToString();
            Command = new DelegateCommand(OnOpenHelp);
            SortHint = 99000;
        }

        public override ICommand Command { get; }

        public override string Title { get; }

        /// <summary>
        /// As an async void handler, any exception not caught here would escape to the
        /// synchronization context, so the try covers both the snackbar and the launch.
        /// </summary>
        private async void OnOpenHelp()
        {
            try
            {
                await interactionService.RaiseSnackbarAsync("Otváram online nápovedu vo webovom prehliadači.").ConfigureAwait(true);

                await Task.Run(() =>
                {
                    // UseShellExecute makes the shell open the address with its associated handler
                    // instead of treating it as an executable path.
                    Process.Start(new ProcessStartInfo(helpUrl) { UseShellExecute = true });
                }).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                var notificationOptions = new NotificationOptions("Otvorenie adresy online nápovedy vo webovom prehliadači zlyhalo.", ex);
                await interactionService.RaiseNotificationAsync(notificationOptions).ConfigureAwait(true);
            }
        }
    }
}
