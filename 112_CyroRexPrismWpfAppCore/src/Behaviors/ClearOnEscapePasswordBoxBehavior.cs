/*
 * Adapts the Escape-to-clear base to PasswordBox, where a null or empty Password counts as empty.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows.Controls;

public sealed class ClearOnEscapePasswordBoxBehavior : ClearOnEscapeBehaviorBase<PasswordBox>
{
    protected override void Clear(PasswordBox element)
        => element.Clear();

    protected override bool IsEmpty(PasswordBox element)
        => string.IsNullOrEmpty(element.Password);
}
