/*
 * Installs handlers for unhandled exceptions on the dispatcher and on the AppDomain. Both log the
 * exception as critical and show it to the user. ShowErrorView puts an ErrorView into a live main
 * window, or falls back to a message box. Only the dispatcher case can mark the exception handled,
 * which keeps the application running.
 */
using Microsoft.Extensions.Logging;
using CyroRex.PrismWpfApp.Shell.ExceptionHandling.Views;
using CyroRex.PrismWpfApp.Shell.Windows;
using System;
using System.Windows.Threading;

namespace System.Windows;

public static class AppExtensions
{
    public static void SubscribeToAppUnhandledExceptions(this Application application, ILogger logger)
    {
        application.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler((object sender, DispatcherUnhandledExceptionEventArgs e) =>
        {
            logger?.LogCritical(e.Exception, "Unhandled exception occured.");
            // ShowErrorView always returns true, so every dispatcher exception is marked handled.
            e.Handled = ShowErrorView(e.Exception);
        });
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((object sender, UnhandledExceptionEventArgs e) =>
        {
            // Non-Exception objects raised on the AppDomain are not logged or shown.
            if (e.ExceptionObject is Exception ex)
            {
                logger?.LogCritical(ex, "Current domain unhandled exception occured. Is terminating: {isTerminating}", e.IsTerminating);
                ShowErrorView(ex);
            }
        });
    }

    static bool ShowErrorView(Exception ex)
    {
        var mainWindow = Application.Current.MainWindow;

        // The error view goes into the window only when it is loaded, visible, a MainWindow, and
        // neither closing nor closed.
        if (mainWindow is not null && mainWindow.IsLoaded && mainWindow.IsVisible
            && mainWindow is MainWindow appMainWindow && !appMainWindow.IsClosing && !appMainWindow.IsClosed)
        {
            mainWindow.Content = new ErrorView(ex);
            // An inactive window is shown again so the error is on screen.
            if (!mainWindow.IsActive) mainWindow.Show();
            return true;
        }

        // Most probably a problem in the application initialization process. E.g. DB error.
        MessageBox.Show(ex.ToString(), "Nastala chyba.", MessageBoxButton.OK, MessageBoxImage.Error);
        return true;
    }
}
