/*
 * Lets Up and Down move focus out of a Selector only at its ends; Left and Right never do.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

public sealed class MoveFocusWithArrowKeysSelectorBehavior : MoveFocusWithArrowKeysBehaviorBase<Selector>
{
    protected override bool IsMoveFocusAllowed(Selector associatedObject, ArrowKeys arrowKeys)
    {
        // With an empty list, SelectedIndex is -1 and Count - 1 is -1, so both Up and Down allow
        // the move.
        return arrowKeys switch
               {
                   ArrowKeys.Up => associatedObject.SelectedIndex <= 0,
                   ArrowKeys.Down => associatedObject.SelectedIndex == associatedObject.Items.Count - 1,
                   _ => false,
               };
    }
}
