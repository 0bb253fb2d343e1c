/*
 * Clears an input element when Escape is pressed. The base hooks PreviewKeyDown on attach and
 * unhooks it on detach, and subclasses supply IsEmpty and Clear for their control type. OnAttached
 * and OnDetaching are sealed, so subclasses cannot skip this wiring.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

public abstract class ClearOnEscapeBehaviorBase<TElement> : Behavior<TElement>
    where TElement : UIElement
{
    protected sealed override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
    }

    protected sealed override void OnDetaching()
    {
        AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;

        base.OnDetaching();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key is not Key.Escape)
        {
            return;
        }

        var element = AssociatedObject;

        // Escape on an already empty element is left unhandled, so later handlers along the route
        // still receive it.
        if (IsEmpty(element) == false)
        {
            Clear(element);

            e.Handled = true;
        }
    }

    protected abstract bool IsEmpty(TElement element);

    protected abstract void Clear(TElement @element);
}
