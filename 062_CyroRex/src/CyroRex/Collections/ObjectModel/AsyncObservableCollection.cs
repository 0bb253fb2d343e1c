/*
 * An ObservableCollection whose change and property notifications are raised through the
 * SynchronizationContext captured when the instance is created. Single-item changes go through the
 * base class and are routed by Post. AddRange sets a flag that silences the per-item
 * notifications, then raises the Count and Item[] changes once, followed by a single Add event
 * carrying every added item and its starting index.
 */
namespace CyroRex.Collections.ObjectModel;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;

public class AsyncObservableCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// Captured at construction; when the constructing thread has no context, a plain
    /// SynchronizationContext is used instead.
    /// </summary>
    private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
    private bool _suppressNotification;

    public AsyncObservableCollection()
    {
    }

    public AsyncObservableCollection(IEnumerable<T> items) : base(items)
    {
    }

    public override event NotifyCollectionChangedEventHandler? CollectionChanged;

    public void AddRange(IEnumerable<T> dataToAdd)
    {
        if (dataToAdd == null)
        {
            throw new ArgumentNullException(nameof(dataToAdd));
        }

        var list = dataToAdd.ToList();
        // An empty input returns early, so no notification is raised.
        if (!list.Any())
        {
            return;
        }

        _suppressNotification = true;

        // Recorded before adding, this is the index of the first new item: with 3 existing items
        // and 2 added, the event reports index 3.
        var startIndex = this.Items.Count;

        foreach (var dataInfo in list)
        {
            base.Add(dataInfo);
        }

        _suppressNotification = false;

        // These are the property names ObservableCollection itself raises for size and indexer
        // changes.
        this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

        var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)list, startIndex);
        this.OnCollectionChangedMultiItem(e);
    }

    protected void OnCollectionChangedMultiItem(NotifyCollectionChangedEventArgs e)
    {
        this.Post(this.RaiseCollectionChangedMultiItem, e);
    }

    private void RaiseCollectionChangedMultiItem(object state) => this.RaiseCollectionChangedMultiItem((NotifyCollectionChangedEventArgs)state);

    protected virtual void RaiseCollectionChangedMultiItem(NotifyCollectionChangedEventArgs e)
    {
        var collectionChanged = this.CollectionChanged;
        if (collectionChanged != null)
        {
            // Each subscriber is called directly with the combined event, bypassing
            // base.OnCollectionChanged.
            foreach (var handler in collectionChanged.GetInvocationList())
            {
                ((NotifyCollectionChangedEventHandler)handler)(this, e);
            }
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // While AddRange is running, the per-item events from base.Add are dropped here.
        if (this._suppressNotification)
        {
            return;
        }

        this.Post(this.RaiseCollectionChanged, e);
    }

    private void RaiseCollectionChanged(object? param)
    {
        var e = (NotifyCollectionChangedEventArgs)param;
        base.OnCollectionChanged(e);
        this.CollectionChanged?.Invoke(this, e);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        // The flag is checked before the null test, so a null argument during AddRange is ignored
        // rather than rejected.
        if (_suppressNotification)
        {
            return;
        }

        if (e == null)
        {
            throw new ArgumentNullException(nameof(e));
        }

        this.Post(this.RaisePropertyChanged, e);
    }

    private void RaisePropertyChanged(object? param) => base.OnPropertyChanged((PropertyChangedEventArgs)param);

    /// <summary>
    /// Runs the callback through the captured context when called from another context; otherwise
    /// runs it at once on the calling thread, with the captured context made current for its duration.
    /// </summary>
    private void Post(SendOrPostCallback d, object? state)
    {
        // Send blocks the caller until the callback has run on the captured context.
        if (SynchronizationContext.Current != this._synchronizationContext)
        {
            this._synchronizationContext.Send(d, state);
            return;
        }

        var savedContext = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(this._synchronizationContext);

        try
        {
            d(state);
        }
        finally
        {
            if (SynchronizationContext.Current == _synchronizationContext)
            {
                SynchronizationContext.SetSynchronizationContext(savedContext);
            }
        }
    }
}
