/*
 * Adapts the generic selected-items binding base to ListView. It registers a SelectedItems
 * dependency property for this type, with the base's OnSelectedItemsDependencyPropertyChanged as
 * change callback, and exposes the ListView's live SelectedItems list to the base.
 */
namespace CyroRex.PrismWpfApp.Core.Behaviors;

using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

public sealed class BindSelectedItemsListViewBehavior : BindSelectedItemsBehaviorBase<ListView>
{
    public static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.Register("SelectedItems",
            typeof(INotifyCollectionChanged),
            typeof(BindSelectedItemsListViewBehavior),
            new PropertyMetadata(null, OnSelectedItemsDependencyPropertyChanged)
            );

    public override INotifyCollectionChanged SelectedItems
    {
        get => (INotifyCollectionChanged)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    /// <summary>
    /// Null while the behavior is not attached, since AssociatedObject is then null.
    /// </summary>
    protected override IList? GetAssociatedObjectSelectedItems()
        => AssociatedObject?.SelectedItems;
}
