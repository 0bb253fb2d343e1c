/*
 * Starts a drag of the element's DataContext whenever the mouse moves with the left button held;
 * the context is wrapped in a DataObject and offered only as a move.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

public class DragDropSourceBehavior : Behavior<FrameworkElement>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.MouseMove += OnMouseMove;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.MouseMove -= OnMouseMove;
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton is MouseButtonState.Pressed)
        {
            // Elements without a DataContext start no drag. DoDragDrop blocks until the drop
            // completes or is cancelled.
            if (sender is FrameworkElement { DataContext: { } dataContext } element)
            {
                var data = new DataObject(dataContext);

                DragDrop.DoDragDrop(element, data, DragDropEffects.Move);
            }
        }
    }
}
