/*
 * Main shell window that tracks its own close lifecycle and dims its content while a dialog is
 * open. Closing sets IsClosing and hands the cancellable args to the view model's closing command.
 * Closed sets IsClosed, runs the closed command and clears IsClosing. OnDialogOpened and
 * OnDialogClosed toggle IsOverlayVisible, whose overlay background defaults to black.
 */
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Shell.ExceptionHandling.Views;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace CyroRex.PrismWpfApp.Shell.Windows;

internal partial class MainWindow : Window, IDialogHostAware
{
    /// <summary>
    /// Dependency properties so XAML can bind the overlay; the overlay starts hidden and its brush
    /// defaults to black.
    /// </summary>
    public static readonly DependencyProperty OverlayBackgroundProperty = DependencyProperty.Register(nameof(OverlayBackground), typeof(Brush), typeof(MainWindow), new PropertyMetadata(Brushes.Black));
    public static readonly DependencyProperty IsOverlayVisibleProperty = DependencyProperty.Register(nameof(IsOverlayVisible), typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

    /// <summary>
    /// OnClosed unsubscribes itself after its first run, so IsClosed changes only once per window;
    /// OnClosing runs on every close, so a close after a cancelled one asks again.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();

        Closed += OnClosed;
        Closing += OnClosing;
    }

    public bool IsClosing { get; private set; }

    public bool IsClosed { get; private set; }

    void OnClosed(object sender, EventArgs e)
    {
        Closed -= OnClosed;

        IsClosed = true;
        (DataContext as MainWindowViewModel)?.ApplicationClosedCommand.Execute(e);
        IsClosing = false;
    }

    void OnClosing(object sender, CancelEventArgs e)
    {
        IsClosing = true;
        (DataContext as MainWindowViewModel)?.ApplicationClosingCommand.Execute(e);
    }

    public Brush OverlayBackground
    {
        get => (Brush)GetValue(OverlayBackgroundProperty);
        set => SetValue(OverlayBackgroundProperty, value);
    }

    public bool IsOverlayVisible
    {
        get => (bool)GetValue(IsOverlayVisibleProperty);
        set => SetValue(IsOverlayVisibleProperty, value);
    }

    public void OnDialogClosed()
    {
        IsOverlayVisible = false;
    }

    public void OnDialogOpened()
    {
        IsOverlayVisible = true;
    }
}
