/*
 * Holds a set of options and an observable collection of the chosen ones, and keeps
 * SelectedItemsCount in step with that selection through a CollectionChanged handler attached in
 * the constructor. GetSelectedItems returns the Value of each selected option, and Dispose
 * detaches the handler before it empties both collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Shared.Controls;

/// <summary>
/// Type for options <see cref="SelectOption{TValue}.Value"/> and <see cref="SelectOption{TValue}"/> values.
/// </summary>
public abstract class MultiSelector<TValue> : BindableBaseEx, IMultiSelector<TValue>, INotifyPropertyChanged, IDisposable
{
    /// <summary>
    /// Cached copy of SelectedItems.Count that raises change notification; only the collection
    /// handler sets it.
    /// </summary>
    private int selectedItemsCount;
    private bool disposedValue;

    public MultiSelector()
    {
        Options = new ObservableCollection<SelectOption<TValue>>();
        SelectedItems = new ObservableCollection<SelectOption<TValue>>();

        SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
    }

    private void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Runs after every change, including Clear; removing one of three items sets it to 2.
        SelectedItemsCount = SelectedItems.Count;
    }

    public ObservableCollection<SelectOption<TValue>> Options { get; }
    INotifyCollectionChanged IMultiSelector<TValue>.Options => Options;

    public ObservableCollection<SelectOption<TValue>> SelectedItems { get; }
    public int SelectedItemsCount { get=> selectedItemsCount; private set=> SetProperty(ref selectedItemsCount, value); }


    public void ClearSelection()
    {
        SelectedItems.Clear();
    }

    public IReadOnlyList<TValue> GetSelectedItems()
    {
        // Builds a new list, so later selection changes leave the result as it was.
        return SelectedItems.Select(i => i.Value).ToList();
    }



    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Detached first, so the clears below leave SelectedItemsCount at its last value.
                SelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;

                Options.Clear();
                SelectedItems.Clear();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
