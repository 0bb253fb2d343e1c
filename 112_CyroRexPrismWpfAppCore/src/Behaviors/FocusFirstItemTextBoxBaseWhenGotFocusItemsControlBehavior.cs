/*
 * Extends the focus-first-item behavior for item templates whose first container is a
 * ContentPresenter. The presenter itself gets focus when focusable, otherwise the first
 * TextBoxBase in its visual tree does. If the presenter has not loaded yet, focusing waits for its
 * Loaded event.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyroRex.PrismWpfApp.Core.XamlHelpers;

public class FocusFirstItemTextBoxBaseWhenGotFocusItemsControlBehavior : FocusFirstItemWhenGotFocusItemsControlBehavior
{
    protected override void ExecuteFocusFirstItem(ItemsControl itemsControl)
    {
        var firstItemContainer = itemsControl.ItemContainerGenerator.ContainerFromIndex(0);

        // Containers of any other type are ignored and nothing gets focus.
        if (firstItemContainer is ContentPresenter contentPresenter)
        {
            if (contentPresenter.IsLoaded)
            {
                FocusTextBoxBase(itemsControl, contentPresenter);
            }
            else
            {
                // The handler removes itself, so focus is set on the first load only.
                void OnLoaded(object sender, RoutedEventArgs e)
                {
                    contentPresenter.Loaded -= OnLoaded;
                    FocusTextBoxBase(itemsControl, contentPresenter);
                }

                contentPresenter.Loaded += OnLoaded;
            }
        }
    }

    private static void FocusTextBoxBase(ItemsControl itemsControl, ContentPresenter contentPresenter)
    {
        // Focus is set within the ItemsControl's focus scope, not with the ItemsControl itself as
        // scope as in the base class.
        var scope = FocusManager.GetFocusScope(itemsControl);

        if (contentPresenter.Focusable)
        {
            FocusManager.SetFocusedElement(scope, contentPresenter);
        }
        else if (contentPresenter.TryFindVisualChild<TextBoxBase>(out var textBoxBase))
        {
            FocusManager.SetFocusedElement(scope, textBoxBase);
        }
    }
}
