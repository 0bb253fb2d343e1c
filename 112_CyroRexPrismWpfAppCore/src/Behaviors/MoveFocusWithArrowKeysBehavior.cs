/*
 * Closes the generic arrow-key focus behavior over UIElement, so XAML can attach it.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;

public sealed class MoveFocusWithArrowKeysBehavior : MoveFocusWithArrowKeysBehaviorBase<UIElement>
{
}
