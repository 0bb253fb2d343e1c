/*
 * Turns an element into a drop target that defers to a bound command. On drag enter and on drop it
 * builds a DragDropContext from the first data item and the element's DataContext and asks
 * DropCommand whether it can execute. Accepted drags may dim the element to DropFeedbackOpacity,
 * and the saved opacity is put back on leave or drop. Without a DropCommand, drag enter sets no
 * effects and a drop runs nothing.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

public sealed class DragDropTargetBehavior : Behavior<FrameworkElement>
{
    public static readonly DependencyProperty DropFeedbackOpacityProperty =
        DependencyProperty.Register("DropFeedbackOpacity", typeof(double?), typeof(DragDropTargetBehavior), new PropertyMetadata(null));

    public static readonly DependencyProperty DropCommandProperty =
        DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(DragDropTargetBehavior), new PropertyMetadata(null));

    /// <summary>
    /// Opacity saved by ApplyOpacity; null means no feedback is active, so RestoreOpacity has
    /// nothing to do.
    /// </summary>
    private double? previousOpacity;

    public double? DropFeedbackOpacity
    {
        get => (double?)GetValue(DropFeedbackOpacityProperty);
        set => SetValue(DropFeedbackOpacityProperty, value);
    }

    public ICommand? DropCommand
    {
        get => (ICommand?)GetValue(DropCommandProperty);
        set => SetValue(DropCommandProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        var uiElement = AssociatedObject;

        // Drag events reach the element only while AllowDrop is true, so it is switched off again
        // on detach.
        uiElement.AllowDrop = true;
        uiElement.DragEnter += OnDragEnter;
        uiElement.DragLeave += OnDragLeave;
        uiElement.Drop += OnDrop;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        var uiElement = AssociatedObject;

        uiElement.AllowDrop = false;
        uiElement.DragEnter -= OnDragEnter;
        uiElement.DragLeave -= OnDragLeave;
        uiElement.Drop -= OnDrop;
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        if (DropCommand is not { } command)
        {
            return;
        }

        var dragDropContext = CreateDragDropContext(e);

        // A fresh context is passed on each check, so the command can judge by the dragged item
        // and the target.
        if (command.CanExecute(dragDropContext))
        {
            ApplyOpacity();

            e.Effects = DragDropEffects.Move;
        }
        else
        {
            e.Effects = DragDropEffects.None;
        }
    }

    private void OnDragLeave(object sender, DragEventArgs e)
    {
        RestoreOpacity();
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        // Restored before the command checks, so dimming ends even when no command is bound or the
        // drop is rejected.
        RestoreOpacity();

        if (DropCommand is not { } command)
        {
            return;
        }

        var dragDropContext = CreateDragDropContext(e);

        // CanExecute is asked again because the command's state may have changed since DragEnter.
        if (command.CanExecute(dragDropContext))
        {
            command.Execute(dragDropContext);
        }
    }

    private DragDropContext CreateDragDropContext(DragEventArgs? e)
    {
        if (e is null)
        {
            throw new ArgumentNullException(nameof(e));
        }

        // Only the data of the first listed format is passed on; a null DataContext makes the
        // DragDropContext constructor throw.
        return new DragDropContext(e.Data.GetFirstItemOrDefault(), target: AssociatedObject.DataContext);
    }

    private void ApplyOpacity()
    {
        if (DropFeedbackOpacity is { } opacity)
        {
            var uiElement = AssociatedObject;

            previousOpacity = uiElement.Opacity;

            uiElement.Opacity = opacity;
        }
    }

    private void RestoreOpacity()
    {
        if (previousOpacity is { } opacity)
        {
            AssociatedObject.Opacity = opacity;
            // Cleared so a later leave without a new accepted enter does not reset the opacity
            // again.
            previousOpacity = null;
        }
    }
}
