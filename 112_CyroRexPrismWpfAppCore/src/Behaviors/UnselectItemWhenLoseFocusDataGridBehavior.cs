namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

public sealed class UnselectItemWhenLoseFocusDataGridBehavior : Behavior<DataGrid>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.LostFocus += OnLostFocus;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.LostFocus -= OnLostFocus;

        base.OnDetaching();
    }

    /// <summary>
    /// LostFocus bubbles, so focus leaving any cell or editor inside the grid also clears the
    /// selection.
    /// </summary>
    private void OnLostFocus(object sender, RoutedEventArgs e)
    {
        AssociatedObject.SelectedIndex = -1;
    }
}
