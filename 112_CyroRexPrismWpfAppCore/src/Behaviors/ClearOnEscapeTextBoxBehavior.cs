/*
 * Adapts the Escape-to-clear base to TextBox, where a null or empty Text counts as empty.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows.Controls;

public sealed class ClearOnEscapeTextBoxBehavior : ClearOnEscapeBehaviorBase<TextBox>
{
    protected override bool IsEmpty(TextBox element)
        => string.IsNullOrEmpty(element.Text);

    protected override void Clear(TextBox element)
        => element.Clear();
}
