/*
 * Supplies an app menu entry whose command closes the application's main window. The title, the
 * icon kind name and the sort hint are all fixed in the constructor, and the command is created
 * once there.
 */
using System;
using System.Windows;
using System.Windows.Input;

using MaterialDesignThemes.Wpf;

using Microsoft.Extensions.Logging;

using Prism.Commands;

using CyroRex.PrismWpfApp.Shared.AppMenuItems;

namespace CyroRex.PrismWpfApp.Modules.Appearance.AppMenuItems;

internal sealed class ExitApplicationAppMenuItem : AppMenuItem
{
    public ExitApplicationAppMenuItem()
    {
        Title = "Ukončiť aplikáciu";
        PackIconKind = MaterialDesignThemes.Wpf.PackIconKind.ExitToApp.ToString();
        Command = new DelegateCommand(OnApplicationExit);
        SortHint = 99999;
    }

    public override ICommand Command { get; }

    public override string Title { get; }

    private void OnApplicationExit()
    {
        try
        {
            // The null-conditional skips the call when no main window is set, and any exception
            // raised while closing is caught and dropped inside the command.
            Application.Current.MainWindow?.Close();
        }
        catch (Exception)
        {
        }
    }
}
