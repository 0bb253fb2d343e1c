using System;
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Shell.ExceptionHandling.Views;

/// <summary>
/// Shows an unhandled exception: its message and its full text.
/// </summary>
internal partial class ErrorView : UserControl
{
    public ErrorView(Exception exception)
    {
        InitializeComponent();

        DataContext = exception ?? throw new ArgumentNullException(nameof(exception));
    }
}
