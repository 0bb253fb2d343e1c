/*
 * Moves keyboard focus to the attached element when IsVisible, IsEnabled, Focusable or
 * IsHitTestVisible switches from false to true while all four are true. It also focuses the
 * element when its window is activated and nothing in its focus scope is focused. The window is
 * looked up once, on the element's first Loaded event, and kept in a field so that OnDetaching can
 * unsubscribe from Activated.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace CyroRex.PrismWpfApp.Core.Behaviors;

public class FocusWhenIsEnabledAndIsVisibleBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Set once by SubscribeToWindowActivatedEvent and kept so OnDetaching can remove the Activated
    /// handler; it stays null if the element has no window when loaded.
    /// </summary>
    private Window? window;

    protected override void OnAttached()
    {
        base.OnAttached();

        FrameworkElement element = AssociatedObject;

        element.IsVisibleChanged += Element_IsVisibleChanged;
        element.IsEnabledChanged += Element_IsEnabledChanged;
        element.FocusableChanged += Element_FocusableChanged;
        element.IsHitTestVisibleChanged += Element_IsHitTestVisibleChanged;

        // Window.GetWindow can only find a window once the element is in a window's tree, so the
        // lookup waits for Loaded instead of running here.
        element.Loaded += SubscribeToWindowActivatedEvent;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        FrameworkElement element = AssociatedObject;

        element.IsVisibleChanged -= Element_IsVisibleChanged;
        element.IsEnabledChanged -= Element_IsEnabledChanged;
        element.FocusableChanged -= Element_FocusableChanged;
        element.IsHitTestVisibleChanged -= Element_IsHitTestVisibleChanged;

        if (window is not null)
        {
            window.Activated -= OnWindowActivated;
        }
    }

    private void SubscribeToWindowActivatedEvent(object sender, RoutedEventArgs e)
    {
        FrameworkElement element = AssociatedObject;

        // The handler removes itself, so the window lookup and subscription run at most once per
        // attach even if the element is loaded again.
        element.Loaded -= SubscribeToWindowActivatedEvent;

        if (window is null)
        {
            window = Window.GetWindow(element);

            if (window is not null)
            {
                window.Activated += OnWindowActivated;
            }
        }
    }

    private void OnWindowActivated(object? sender, EventArgs e)
    {
        FrameworkElement element = AssociatedObject;

        // Unlike the property-change path, this check leaves out IsHitTestVisible.
        if (!element.IsVisible || !element.Focusable || !element.IsEnabled)
        {
            return;
        }

        // Focus is forced only when keyboard focus is outside the window and the scope has no
        // focused element, so an element that already holds focus in the scope keeps it.
        if (sender is Window { IsKeyboardFocusWithin: false } window)
        {
            var focusedElementInScope = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(AssociatedObject));

            if (focusedElementInScope is null)
            {
                element.Focus();
            }
        }
    }

    private void Element_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TrySetFocusOnTruthyPropertyValueChange(e);
    }

    private void Element_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TrySetFocusOnTruthyPropertyValueChange(e);
    }

    private void Element_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TrySetFocusOnTruthyPropertyValueChange(e);
    }

    private void Element_IsHitTestVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        TrySetFocusOnTruthyPropertyValueChange(e);
    }

    private void TrySetFocusOnTruthyPropertyValueChange(DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement element = AssociatedObject;

        // Only a false-to-true change counts; for example IsEnabled going false to true on a
        // visible, focusable, hit-testable element focuses it, while any true-to-false change does
        // nothing.
        if (e.OldValue is false && e.NewValue is true && element.IsEnabled && element.IsVisible && element.Focusable && element.IsHitTestVisible)
        {
            try
            {
                ExecuteElementFocus(element);
            }
            catch (Exception)
            {
                // Handling InvalidOperationException "Cannot focus a disabled or invisible object."
                // Seems that sometimes above checks are not enough and related to thread synchronization issues.
                // Ignore focus failures here, because only improper focus behavior is undesired behavior, but not some fatal crash.
            }
        }
    }

    /// <summary>
    /// Virtual hook through which every property-triggered focus is applied; window activation
    /// calls Focus directly and does not use it.
    /// </summary>
    protected virtual void ExecuteElementFocus(UIElement element)
    {
        element?.Focus();
    }
}
