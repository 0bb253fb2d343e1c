/*
 * Turns arrow key presses on the attached element into focus moves. PreviewKeyDown maps the key to
 * an ArrowKeys flag and checks it against the ArrowKeys property. It then asks the subclass hook
 * IsMoveFocusAllowed whether the move may happen. If so, focus goes to an explicit left or right
 * target element when one is set, or else MoveFocus is called in the mapped direction, and the key
 * is marked handled. UseTabOrder switches the mapping from spatial directions to Previous and Next
 * in tab order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

public abstract class MoveFocusWithArrowKeysBehaviorBase<TElem> : Behavior<TElem>
    where TElem : UIElement
{
    public static readonly DependencyProperty UseTabOrderProperty = DependencyProperty.Register(
        nameof(UseTabOrder),
        typeof(bool),
        typeof(MoveFocusWithArrowKeysBehaviorBase<TElem>),
        new PropertyMetadata(default(bool)));
    
    public static readonly DependencyProperty LeftNavigationTagetElementProperty = DependencyProperty.Register(
        nameof(LeftNavigationTagetElement),
        typeof(UIElement),
        typeof(MoveFocusWithArrowKeysBehaviorBase<TElem>),
        new PropertyMetadata(default(UIElement)));

    public static readonly DependencyProperty RightNavigationTagetElementProperty = DependencyProperty.Register(
        nameof(RightNavigationTagetElement),
        typeof(UIElement),
        typeof(MoveFocusWithArrowKeysBehaviorBase<TElem>),
        new PropertyMetadata(default(UIElement)));

    /// <summary>
    /// Defaults to Up and Down, so Left and Right presses are ignored unless this value is set to
    /// include them.
    /// </summary>
    public static readonly DependencyProperty ArrowKeysProperty = DependencyProperty.Register(
        nameof(ArrowKeys),
        typeof(ArrowKeys),
        typeof(MoveFocusWithArrowKeysBehaviorBase<TElem>),
        new PropertyMetadata(ArrowKeys.Up | ArrowKeys.Down));

    public bool UseTabOrder
    {
        get => (bool)GetValue(UseTabOrderProperty);
        set => SetValue(UseTabOrderProperty, value);
    }

    public UIElement LeftNavigationTagetElement
    {
        get => (UIElement)GetValue(LeftNavigationTagetElementProperty);
        set => SetValue(LeftNavigationTagetElementProperty, value);
    }

    public UIElement RightNavigationTagetElement
    {
        get => (UIElement)GetValue(RightNavigationTagetElementProperty);
        set => SetValue(RightNavigationTagetElementProperty, value);
    }

    public ArrowKeys ArrowKeys
    {
        get => (ArrowKeys)GetValue(ArrowKeysProperty);
        set => SetValue(ArrowKeysProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
    }
    
    protected override void OnDetaching()
    {
        AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;

        base.OnDetaching();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        TElem? associatedObject = AssociatedObject;
        // AssociatedObject is null once the behavior is detached, so late key events are ignored.
        if (associatedObject is null)
        {
            return;
        }

        OnPreviewKeyDown(associatedObject, e);
    }

    private void OnPreviewKeyDown(TElem associatedObject, KeyEventArgs e)
    {
        // Keys that are not arrows, or arrows missing from ArrowKeys, are left unhandled and reach
        // the element as usual.
        if (TryGetArrowKey(e.Key, out ArrowKeys arrowKey) && IsArrowKeyHandled(arrowKey))
        {
            // Returning here leaves e.Handled false, so the element handles the key itself, for
            // example by moving its selection or caret.
            if (!IsMoveFocusAllowed(associatedObject, arrowKey))
            {
                return;
            }

            FocusNavigationDirection navigationDirection = GetNavigationDirection(arrowKey);
            if (TryGetFocusTarget(navigationDirection, out UIElement? focusTarget))
            {
                focusTarget.Focus();
            }
            else
            {
                associatedObject.MoveFocus(new TraversalRequest(navigationDirection));
            }

            // The key is marked handled even if MoveFocus finds nothing to focus, so the element
            // never also acts on the same arrow.
            e.Handled = true;
        }
    }

    protected virtual bool IsMoveFocusAllowed(TElem associatedObject, ArrowKeys arrowKeys)
    {
        return true;
    }

    private FocusNavigationDirection GetNavigationDirection(ArrowKeys arrowKey)
    {
        // With UseTabOrder true, Up maps to Previous and Down maps to Next; with it false, Up maps
        // to Up. The throwing arm is only reached for values that TryGetArrowKey never produces.
        return arrowKey switch
               {
                   ArrowKeys.Up => UseTabOrder ? FocusNavigationDirection.Previous : FocusNavigationDirection.Up,
                   ArrowKeys.Down => UseTabOrder ? FocusNavigationDirection.Next : FocusNavigationDirection.Down,
                   ArrowKeys.Left => UseTabOrder ? FocusNavigationDirection.Previous : FocusNavigationDirection.Left,
                   ArrowKeys.Right => UseTabOrder ? FocusNavigationDirection.Next : FocusNavigationDirection.Right,
                   _ => throw new ArgumentOutOfRangeException(nameof(arrowKey), "Invalid arrowKey value"),
               };
    }

    protected bool IsArrowKeyHandled(ArrowKeys arrowKey)
    {
        // HasFlag tests membership in the set; with the default Up | Down, Left returns false and
        // Right returns false.
        return ArrowKeys.HasFlag(arrowKey);
    }

    protected bool TryGetArrowKey(Key key, out ArrowKeys arrowKey)
    {
        switch (key)
        {
            case Key.Up:
                arrowKey = ArrowKeys.Up;
                return true;

            case Key.Down:
                arrowKey = ArrowKeys.Down;
                return true;

            case Key.Left:
                arrowKey = ArrowKeys.Left;
                return true;

            case Key.Right:
                arrowKey = ArrowKeys.Right;
                return true;

            default:
                arrowKey = default;
                return false;
        }
    }

    /// <summary>
    /// Up and Down never use an explicit target. With UseTabOrder true, Down maps to Next and
    /// therefore focuses RightNavigationTagetElement when it is set.
    /// </summary>
    private bool TryGetFocusTarget(FocusNavigationDirection navigationDirection, [NotNullWhen(true)] out UIElement? focusTarget)
    {
        focusTarget = null;

        switch (navigationDirection)
        {
            case FocusNavigationDirection.Next:
            case FocusNavigationDirection.Right:
                focusTarget = RightNavigationTagetElement;
                break;

            case FocusNavigationDirection.Previous:
            case FocusNavigationDirection.Left:
                focusTarget = LeftNavigationTagetElement;
                break;
        }

        return focusTarget is not null;
    }
}
