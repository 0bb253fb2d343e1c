/*
 * Keeps the keyboard-focused element visible when its window shrinks: on each SizeChanged of the
 * attached window, the focused element is asked to bring itself into view.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

public sealed class BringFocusedElementIntoViewOnWindowSizeChangeWindowBehavior : Behavior<Window>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.SizeChanged += Window_SizeChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.SizeChanged -= Window_SizeChanged;
    }

    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Acts only when height or width got smaller; growth never scrolls, and focus on a
        // non-FrameworkElement or no focus at all is ignored.
        if (Keyboard.FocusedElement is FrameworkElement element &&
            (e.PreviousSize.Height > e.NewSize.Height || e.PreviousSize.Width > e.NewSize.Width))
        {
            element.BringIntoView();
        }
    }
}
