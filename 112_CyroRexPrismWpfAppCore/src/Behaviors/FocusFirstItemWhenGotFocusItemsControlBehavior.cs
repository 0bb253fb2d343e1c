/*
 * Moves focus from an ItemsControl to its first item container when the control itself receives
 * focus. Containers may not exist yet, so the work waits until the ItemContainerGenerator reports
 * ContainersGenerated. ExecuteFocusFirstItem then does the focusing, and subclasses override it to
 * choose what inside the first container gets focus.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

public class FocusFirstItemWhenGotFocusItemsControlBehavior : Behavior<ItemsControl>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.GotFocus += OnGotFocus;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.GotFocus -= OnGotFocus;
    }

    private void OnGotFocus(object sender, RoutedEventArgs e)
    {
        FocusFirstItem();
    }

    private void FocusFirstItem()
    {
        var itemsControl = AssociatedObject;

        // GotFocus also bubbles up from items; acting only when the control itself holds focus
        // keeps focus on an item the user moved to.
        if (itemsControl.IsFocused == false)
        {
            return;
        }

        var generatorStatus = itemsControl.ItemContainerGenerator.Status;

        if (generatorStatus is GeneratorStatus.ContainersGenerated)
        {
            ExecuteFocusFirstItem(itemsControl);
        }
        else
        {
            // Intermediate statuses are skipped, and the handler unsubscribes once containers
            // exist, so it runs once.
            void OnStatusChanged(object sender, EventArgs e)
            {
                if (itemsControl.ItemContainerGenerator.Status is not GeneratorStatus.ContainersGenerated)
                {
                    return;
                }

                itemsControl.ItemContainerGenerator.StatusChanged -= OnStatusChanged;

                ExecuteFocusFirstItem(itemsControl);
            }

            itemsControl.ItemContainerGenerator.StatusChanged += OnStatusChanged;
        }
    }

    protected virtual void ExecuteFocusFirstItem(ItemsControl itemsControl)
    {
        var firstItemContainer = itemsControl.ItemContainerGenerator.ContainerFromIndex(0);

        // An empty list has no container at index 0.
        if (firstItemContainer is null)
        {
            return;
        }

        if (firstItemContainer is IInputElement firstItemInputElement)
        {
            FocusManager.SetFocusedElement(itemsControl, firstItemInputElement);
        }
    }
}
