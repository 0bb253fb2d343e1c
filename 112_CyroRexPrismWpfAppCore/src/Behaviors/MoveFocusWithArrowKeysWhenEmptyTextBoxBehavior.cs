/*
 * Lets arrows leave a TextBox: Up and Down only when AcceptsReturn is false, Left and Right only
 * when Text is empty.
 */
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

public sealed class MoveFocusWithArrowKeysWhenEmptyTextBoxBehavior : MoveFocusWithArrowKeysBehaviorBase<TextBox>
{
    protected override bool IsMoveFocusAllowed(TextBox associatedObject, ArrowKeys arrowKeys)
    {
        if (arrowKeys is ArrowKeys.Up or ArrowKeys.Down)
        {
            return !associatedObject.AcceptsReturn;
        }

        return string.IsNullOrEmpty(associatedObject.Text);
    }
}
