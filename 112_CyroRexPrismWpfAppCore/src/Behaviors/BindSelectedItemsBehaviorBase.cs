namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

/// <summary>
/// Keeps a bound collection and a multi-selection control's selected items the same, both ways.
/// </summary>
public abstract class BindSelectedItemsBehaviorBase<T> : Behavior<T> where T : Selector
{
    /// <summary>
    /// Set while one side is being copied to the other, so the change events that copy raises are
    /// not echoed back.
    /// </summary>
    private bool isSynchronizing;

    public abstract INotifyCollectionChanged SelectedItems { get; set; }

    protected abstract IList? GetAssociatedObjectSelectedItems();

    /// <summary>
    /// Moves the collection-changed subscription from the old bound collection to the new one, then
    /// copies the new items into the control.
    /// </summary>
    protected static void OnSelectedItemsDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var behavior = (BindSelectedItemsBehaviorBase<T>)d;

        if (e.OldValue is INotifyCollectionChanged oldCollection)
        {
            oldCollection.CollectionChanged -= behavior.OnBoundCollectionChanged;
        }

        if (e.NewValue is INotifyCollectionChanged newCollection)
        {
            newCollection.CollectionChanged += behavior.OnBoundCollectionChanged;
        }

        behavior.CopyBoundItemsToControl();
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SelectionChanged += OnControlSelectionChanged;
        // The initial copy makes a selection bound before attaching show up in the control.
        CopyBoundItemsToControl();
    }

    protected override void OnDetaching()
    {
        AssociatedObject.SelectionChanged -= OnControlSelectionChanged;
        base.OnDetaching();
    }

    private void OnBoundCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => CopyBoundItemsToControl();

    private void CopyBoundItemsToControl()
    {
        var controlItems = GetAssociatedObjectSelectedItems();
        // Does nothing while syncing, when the control exposes no selected-items list, or when the
        // bound collection is not an IList.
        if (isSynchronizing || controlItems is null || SelectedItems is not IList boundItems)
        {
            return;
        }

        isSynchronizing = true;
        try
        {
            // Clearing and re-adding makes the control's selection equal the bound items. The
            // snapshot keeps the loop from enumerating the bound collection while the control
            // changes.
            controlItems.Clear();
            foreach (var item in boundItems.Cast<object>().ToList())
            {
                controlItems.Add(item);
            }
        }
        finally
        {
            isSynchronizing = false;
        }
    }

    private void OnControlSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (isSynchronizing || SelectedItems is not IList boundItems)
        {
            return;
        }

        isSynchronizing = true;
        try
        {
            // Removals are applied before additions, so an item reported in both ends up added.
            foreach (var item in e.RemovedItems)
            {
                boundItems.Remove(item);
            }

            foreach (var item in e.AddedItems)
            {
                // The Contains check keeps the bound collection free of duplicates.
                if (!boundItems.Contains(item))
                {
                    boundItems.Add(item);
                }
            }
        }
        finally
        {
            isSynchronizing = false;
        }
    }
}
