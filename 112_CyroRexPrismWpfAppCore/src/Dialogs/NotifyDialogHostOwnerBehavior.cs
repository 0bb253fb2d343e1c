/*
 * Watches a dialog window's Loaded and Closed events from attach until detach, and forwards them
 * to the window's owner when that owner implements IDialogHostAware.
 */
using System;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace CyroRex.PrismWpfApp.Core.Dialogs;

/// <summary>
/// Attached to a dialog window; notifies its owner when the dialog is opened and closed.
/// </summary>
public sealed class NotifyDialogHostOwnerBehavior : Behavior<Window>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        var associatedObject = AssociatedObject;
        associatedObject.Loaded += DialogWindow_Loaded;
        associatedObject.Closed += DialogWindow_Closed;
    }

    private void DialogWindow_Closed(object? sender, EventArgs e)
    {
        // Owner is read when the event fires, so an owner assigned after attaching is still
        // notified; a window without such an owner is ignored.
        if (sender is Window dialogWindow && dialogWindow.Owner is IDialogHostAware dialogHostOwner)
        {
            dialogHostOwner.OnDialogClosed();
            return;
        }
    }

    private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is Window dialogWindow && dialogWindow.Owner is IDialogHostAware dialogHostOwner)
        {
            dialogHostOwner.OnDialogOpened();
            return;
        }
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        var associatedObject = AssociatedObject;
        // Unsubscribing stops notifications once the behavior is removed from a window that stays
        // open.
        associatedObject.Loaded -= DialogWindow_Loaded;
        associatedObject.Closed -= DialogWindow_Closed;
    }
}
