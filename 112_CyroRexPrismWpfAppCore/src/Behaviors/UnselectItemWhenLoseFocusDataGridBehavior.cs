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
    /// LostFocus bubbles, so the selection is cleared only when focus has left the grid itself.
    /// </summary>
    private void OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (AssociatedObject.IsKeyboardFocusWithin)
        {
            return;
        }

        AssociatedObject.SelectedIndex = -1;
    }
}
